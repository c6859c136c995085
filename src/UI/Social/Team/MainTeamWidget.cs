/*
 * Top-level team window with three tabs: my team, nearby teams and recruiting, each backed by one
 * widget created in OnTabWidgets. Awake adds a decorative vertical line prefab. OpenWidget
 * switches tabs by turning on the chosen tab's Toggle.
 */
using Lannono.UI.Base;
using Lannono.View;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Proto.CS;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Social.Team
{
    public class MainTeamWidget : TabWidget<MainTeamWidget>
    {
        private bool _isCreate;
        /// <summary>
        /// 打开
        /// </summary>
        public override void Awake()
        {
            _isCreate = false;
            GameObject go = ResourceMgr.Instantiate("Prefabs/UI/Common/leftVerticalLine");
            Utils.SetParent(transform, go.transform);
            // Moved to first sibling so it draws behind the tab content, since Unity UI renders
            // earlier siblings first.
            go.transform.SetAsFirstSibling();
            _isCreate = true;
            
            if (!_isCreate &&MainRole.Team.TeamInfo == null)
            {
                OpenWidget(TabIdx.Second);
            }
        }

        /// <summary>
        /// 创建队伍
        /// </summary>
        public void CreateTeam()
        {
            _isCreate = true;
        }


        /// <summary>
        /// 设置Tab显示内容
        /// </summary>
        protected override void OnGetTitles(List<string> titles)
        {
            titles.Add(Wrapper.Language.GetStr("ui_team_myteam"));
            titles.Add(Wrapper.Language.GetStr("ui_team_nearteam"));
            titles.Add(Wrapper.Language.GetStr("ui_team_recruit"));
        }

        public void OpenWidget(TabIdx tidx)
        {
            // tidx is used as an index into _tabs, so it must name a tab that was created; First
            // is 0.
            _tabs[(int)tidx].GetComponent<Toggle>().isOn = true;
        }

        /// <summary>
        /// 获取Tab对应Widget
        /// </summary>
        protected override void OnTabWidgets(TabIdx tabIdx, List<MonoBehaviourEx> widgets)
        {
            // Tab indices follow the title order in OnGetTitles: First is my team, Second is
            // nearby, Third is recruit; any other index adds no widget.
            switch (tabIdx)
            {
                case TabIdx.First:
                    widgets.Add(Widget<MyTeamWidget>.Create());
                    break;
                case TabIdx.Second:
                    widgets.Add(Widget<NearTeamWidget>.Create());
                    break;
                case TabIdx.Third:
                    widgets.Add(Widget<RecruitWidget>.Create());
                    break;
                default:
                    break;
            }
        }
    }
}
