/*
 * Builds a two-tab strip for a role, with personal info and token tabs, and copies RoleId into the
 * widget created for each tab. RoleId must be set before the tabs are created.
 */
using Lannono.Base;
using Lannono.UI.Base;
using System.Collections.Generic;
using UnityEngine;

namespace Lannono.UI.Culture.Role
{
    public class RoleInfoTabWidget : TabWidget<RoleInfoTabWidget>
    {
        public override void Awake()
        {
            // Hides the base background and inserts the divider line as the first sibling, so it
            // renders beneath the tab content.
            transform.Find("Background").gameObject.SetActive(false);

            GameObject line = ResourceMgr.Instantiate("Prefabs/UI/Culture/Role/RoleInfoWidgetLine");
            Utils.SetParent(transform, line.transform);
            line.transform.SetAsFirstSibling();
        }
        public ulong RoleId { get; set; }

        protected override string GetItemPath()
        {
            return "Prefabs/UI/Common/DefaultRight4Tab";
        }

        protected override void OnGetTitles(List<string> titles)
        {
            titles.Add(DataMgr.Wrapper.Language.GetStr("ui_tab_personal"));
            titles.Add(DataMgr.Wrapper.Language.GetStr("ui_tab_token"));
        }

        protected override void OnTabWidgets(TabIdx tabIdx, List<View.MonoBehaviourEx> widgets)
        {
            switch (tabIdx)
            {
                case TabIdx.First:
                    {
                        RoleInfoWidget roleInfoWidget = Widget<RoleInfoWidget>.Create("Culture/Role/RoleInfoWidget");
                        roleInfoWidget.RoleId = RoleId;
                        widgets.Add(roleInfoWidget);
                    }
                    break;
                case TabIdx.Second:
                    {
                       // The token tab is created from the same prefab path as the personal tab.
                       RoleTokenWidget roleTokenWidget = Widget<RoleTokenWidget>.Create("Culture/Role/RoleInfoWidget");
                        roleTokenWidget.RoleId = RoleId;
                        widgets.Add(roleTokenWidget);
                    }
                    break;
            }
        }
    }
}
