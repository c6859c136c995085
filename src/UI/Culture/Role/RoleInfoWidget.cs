/*
 * Lists a role's id, evil value and match experience as rows. For the main role it also asks for
 * dungeon attempt counts, and when the reply arrives through the PlayingCount event it appends one
 * more row.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine;
using Lannono.Logic.Culture;
using CRole = Lannono.Logic.Culture.Role;

namespace Lannono.UI.Culture.Role
{
    public class RoleInfoWidget : Widget<RoleInfoWidget>
    {
        public ulong RoleId { get; set; }

        Transform _rootContent;
        Transform _rootLine;

        public override void Awake()
        {
            _rootContent = transform.Find("ScrollView/Viewport/Content");
            _rootLine = transform.Find("ScrollView/Viewport/TitleAndLine");
            _rootLine.gameObject.SetActive(false);
        }

        public override void Start()
        {
            base.Start();
            ShowAttrs();
            // Only the main role registers for counts and sends the request, so other roles show
            // just the three fixed rows.
            if (RoleId == Helper.MainRole.Id)
            {
                EvtDispatcher.Register((int)Logic.EvtType.PlayingCount, OnPlayingCount);
                var type1 = 0;
                var types = DataMgr.Wrapper.PlayingHash.GetUnits();
                // Uses the id of the first playing entry whose type is 11 or 12. If none matches,
                // the request goes out with id 0.
                foreach (var e in types)
                {
                    if (e.type == 11 || e.type == 12)
                    {
                        type1 = e.id;
                        break;
                    }
                }
                MainRole.Playing.PlayingCountGetReq(type1);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Removal runs for every role, including ones that never registered in Start.
            EvtDispatcher.Remove((int)Logic.EvtType.PlayingCount, OnPlayingCount);
        }

        void OnPlayingCount(object obj)
        {
            Proto.CS.PlayingCountGetRes res = obj as Proto.CS.PlayingCountGetRes;
            PlayingTriesLimitData playData = null;
            var list = DataMgr.Wrapper.PlayingTriesLimit.GetUnits();
            // The reply's playing_id selects the tries-limit row. With no matching row, nothing is
            // added.
            foreach (var e in list)
            {
                if(e.id == res.playing_id)
                {
                    playData = e;
                    break;
                }
            }
            if(playData != null)
            {
                // A weekly limit takes precedence over a daily one. A row with neither adds no
                // grid.
                if (playData.weekly_count > 0)
                    CreateGrid("每周副本次数：", res.playing_weekly_count.ToString());
                else if(playData.daily_count > 0)
                    CreateGrid("每日副本次数：", res.playing_daily_count.ToString());
            }
        }

        void CreateGrid(string name, string value, bool hasTip = false)
        {
            GameObject go = ResourceMgr.Instantiate("Prefabs/UI/Culture/Role/RoleInfoGridWidget");
            // Each row gets its own plain RoleInfoGridWidget instance, kept reachable by the tip
            // button's listener delegate.
            RoleInfoGridWidget grid = new RoleInfoGridWidget();
            grid.Init(go, name, value, hasTip);
            Utils.SetParent(_rootContent, go.transform);
        }

        void ShowAttrs()
        {
            // Clearing first keeps a repeated call from stacking rows. Because the count request
            // is sent after this, its row lands after the three fixed ones.
            Utils.DestroyChilds(_rootContent);

            CRole role = RoleHash.Get(RoleId);
            if (role == null) return;

            CreateGrid(DataMgr.Wrapper.Language.GetStr("ui_roleinfo_roleid"), role.Id.ToString());
            CreateGrid(DataMgr.Wrapper.Language.GetStr("ui_roleinfo_battle"), role.RoleInfo.evil.ToString());
            // Only the match experience row shows the tip button.
            CreateGrid(DataMgr.Wrapper.Language.GetStr("ui_roleinfo_match_exp"), role.RoleInfo.match_exp.ToString(), true);
        }
    }
}
