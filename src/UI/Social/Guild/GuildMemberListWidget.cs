/*
 * Shows the guild's members as a scrolling list of toggle rows, with an online/total counter above
 * it. Awake finds the list content and the counter, hooks the UI refresh event and the leave
 * response, and asks the guild for its members; OnDestroy removes both hooks. Each refresh copies
 * MainRole.Guild's member list and rebuilds every row from the prefab, so the rows mirror that
 * copy. A refresh runs on enable, or on the refresh event while the widget is active. Leaving the
 * guild pops this layout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Base;
using Lannono.UI.Base;

namespace Lannono.UI.Social.Guild
{
    /// <summary>
    /// 公会成员列表
    /// </summary>
    public class GuildMemberListWidget : Base.Widget<GuildMemberListWidget>
    {
        // 成员列表
        List<GuildMemberListItem> _items = new List<GuildMemberListItem>();
        /// <summary>
        /// Snapshot taken in OnRefresh; row i is built from entry i, so the list must not change
        /// between the copy and GetItems.
        /// </summary>
        private List<Proto.Com.GuildMemberInfo> _menbers = new List<Proto.Com.GuildMemberInfo>();
        private Transform _content;
        private Text _number;
        /// <summary>
        /// 初始化成员列表UI
        /// </summary>
        public override void Awake()
        {
            _content = Utils.FindComponent<Transform>(transform, "bg/ScrollView/Content");
            _number = Utils.FindComponent<Text>(transform, "bg/Text_number/Value");
            // Removed again in OnDestroy, together with the leave handler below.
            EvtDispatcher.Register(EventKeyDef.UIREFRESH, OnUIRefresh);
            // 请求公会成员
            MainRole.Guild.GetGuildMemberReq();

            Channel.Register((int)CommandDef.CMD_GUILDLEAVE_R, GuildLeaveRes);
        }
        private void OnUIRefresh(object obj)
        {
            // The event can arrive while the widget is hidden; OnEnable still refreshes once it
            // shows again.
            if (IsActive)
            {
                OnRefresh();
            }
        }

        void GuildLeaveRes(Herm.MsgBody mb, int extId)
        {
            PopLayout();
        }
        /// <summary>
        /// 窗口可见后，刷新数据
        /// </summary>
        public override void OnEnable()
        {
            OnRefresh();
        }

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>()
            {
                (int)CommandDef.CMD_GUILD_PUBLISH_NTF,
                // The members' names come with their social info, asked for once the member list arrives;
                // a kick or an appointment changes the list Guild keeps.
                Proto.CS.MsgCmd.SocialInfoGetRes,
                (int)CommandDef.CMD_GUILD_KICKOFF_R,
                (int)Proto.CS.CSAction.CmdCsGuildOfficialAppointRes,
            });
        }


        /// <summary>
        /// 刷新数据
        /// </summary>
        protected override void OnRefresh()
        {
            base.OnRefresh();
            // Reads online over total, e.g. 4 of 25 members online gives "4/25".
            _number.text = string.Format("{0}/{1}", Helper.MainRole.Guild.GetOnlineMemberCount(), Helper.MainRole.Guild.GetMemberCount());
            _menbers.Clear();
            _menbers.AddRange(MainRole.Guild.GetMembers());
            GetItems();
        }
        /// <summary>
        /// 创建成员条目
        /// </summary>
        private void GetItems()
        {
            // Old rows are destroyed and _items emptied before rebuilding, so a refresh never
            // leaves duplicate rows; each refresh instantiates one prefab per member.
            Utils.DestroyChilds(_content);
            _items.Clear();
            for (int i = 0; i < _menbers.Count; ++i)
            {
                GuildMemberListItem item = new GuildMemberListItem();
                item.InitGameObject(ResourceMgr.Instantiate("Prefabs/UI/Social/Guild/GuildmemberListItem"));
                Utils.SetParent(_content, item.transform);
                // Joining each row's Toggle to the content's ToggleGroup keeps at most one row
                // selected.
                item.transform.GetComponent<Toggle>().group = _content.GetComponent<ToggleGroup>();
                item.Init(_menbers[i],i);
                item.gameObject.SetActive(true);
                _items.Add(item);
            }
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove(EventKeyDef.UIREFRESH, OnUIRefresh);
            Channel.Remove((int)CommandDef.CMD_GUILDLEAVE_R, GuildLeaveRes);
        }
    }
}
