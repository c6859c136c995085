/*
 * Builds the attribute tab strip for a role: a basic-attribute tab, an advanced-attribute tab, and
 * an attribute-point tab that appears only when RoleId is the main role. RoleId has to be set
 * before titles and tab widgets are requested, since both read it.
 */
using Lannono.Base;
using Lannono.UI.Base;
using System.Collections.Generic;
using UnityEngine;

namespace Lannono.UI.Culture.Role
{
    public class RoleAttrTabWidget : TabWidget<RoleAttrTabWidget>
    {
        public ulong RoleId { get; set; }

        public override void Awake()
        {
            // The divider line prefab becomes the first sibling, so it sits behind the later
            // children. The base Background is hidden.
            GameObject line = ResourceMgr.Instantiate("Prefabs/UI/Culture/Role/RoleAttrWidgetLine");
            Utils.SetParent(transform, line.transform);
            line.transform.SetAsFirstSibling();

            transform.Find("Background").gameObject.SetActive(false);
        }

        protected override string GetItemPath()
        {
            return "Prefabs/UI/Common/DefaultRight4Tab";
        }

        protected override void OnGetTitles(List<string> titles)
        {
            titles.Add(DataMgr.Wrapper.Language.GetStr("ui_tab_baseattr"));
            titles.Add(DataMgr.Wrapper.Language.GetStr("ui_tab_advattr"));
            // The number of titles decides how many tabs exist, so the Third case below is reached
            // only for the main role.
            if (RoleId == Helper.MainRole.Id)
            {
                titles.Add(DataMgr.Wrapper.Language.GetStr("ui_tab_attrpoint"));
            }
        }

        protected override void OnTabWidgets(TabIdx tabIdx, List<View.MonoBehaviourEx> widgets)
        {
            switch (tabIdx)
            {
                case TabIdx.First:
                    {
                        // The first two tabs receive RoleId through Init. The point tab reads the
                        // main role itself and takes no id.
                        RoleBasicAttrWidget roleBasicAttrWidget = Widget<RoleBasicAttrWidget>.Create("");
                        roleBasicAttrWidget.Init(RoleId);
                        widgets.Add(roleBasicAttrWidget);
                    }
                    break;
                case TabIdx.Second:
                    {
                        RoleAdvanceAttrWidget roleAdvanceAttrWidget = Widget<RoleAdvanceAttrWidget>.Create("");
                        roleAdvanceAttrWidget.Init(RoleId);
                        widgets.Add(roleAdvanceAttrWidget);
                    }
                    break;
                case TabIdx.Third:
                    {
                        RoleAttrPointWidget roleAdvanceAttrWidget = Widget< RoleAttrPointWidget>.Create("");
                        widgets.Add(roleAdvanceAttrWidget);
                    }
                    break;
            }
        }
    }
}
