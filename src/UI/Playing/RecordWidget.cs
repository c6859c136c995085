/*
 * Lists each side's fighters with level, name, class icon and kill count. Awake requests a fight
 * report. OnRefresh reads MainRole.Playing.PlayingFightReport and rebuilds the left column from
 * the group with color 5 and the right column from color 6, ignoring any other group.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Logic.Social;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Playing
{
    public class RecordWidget : Widget<RecordWidget>
    {
        private Transform _left;
        private Transform _right;

        public override void Awake()
        {
            MainRole.Playing.PlayingFightReportReq();
            _left = transform.Find("left/content");
            _right = transform.Find("right/content");
            Utils.FindComponent<Button>(transform, "close").onClick.AddListener(DestroyMyself);
        }

        protected override void OnRefresh()
        {
            base.OnRefresh();
            // Nothing is redrawn until a report exists, so the columns keep their previous rows.
            if (MainRole.Playing.PlayingFightReport != null)
            {
                foreach (PlayingFightReport playingFightReport in MainRole.Playing.PlayingFightReport)
                {
                    if (playingFightReport.group_color == 5)
                    {
                        InitGroup(_left, playingFightReport.fight_reports);
                    }
                    else if (playingFightReport.group_color == 6)
                    {
                        InitGroup(_right, playingFightReport.fight_reports);
                    }
                }
            }
        }

        void InitGroup(Transform tf, List<IdCount> ic)
        {
            // Old rows are destroyed first, so each refresh replaces the list instead of appending
            // to it.
            Utils.DestroyChilds(tf);
            foreach (IdCount idCount in ic)
            {
                GameObject gameObject = ResourceMgr.Instantiate("Prefabs/UI/Playing/RecordWidgetRole");
                Utils.SetParent(tf, gameObject.transform);
                // Each IdCount pairs a role id with a count. The id is resolved through
                // SocialInfoHash for name, level and career, and the count is shown as the kill
                // number.
                SocialInfo socialInfo = SocialInfoHash.Get(idCount.id);
                ClassesData classesData = DataMgr.Wrapper.Career.GetUnit(socialInfo.career);
                Utils.FindComponent<Text>(gameObject.transform, "Head/Text").text = socialInfo.level.ToString();
                Utils.FindComponent<Text>(gameObject.transform, "name").text = socialInfo.name;
                Utils.FindComponent<Text>(gameObject.transform, "kill").text = idCount.count.ToString();
                // The career's class_icon plus the suffix _03 picks the sprite; for example, icon
                // X loads Login/RoleCreate/Icon/X_03.
                Utils.FindComponent<Image>(gameObject.transform, "classes").sprite =
                    ResourceMgr.LoadSprite("Login/RoleCreate/Icon/" + classesData.class_icon + "_03");
            }
        }
    }
}
