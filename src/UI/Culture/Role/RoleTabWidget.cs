/*
 * Builds the role screen's top tabs for either the main role or another role, chosen by RoleId.
 * OnGetTitles picks which RoleTabIdx groups get a tab and records each tab position's group in
 * _groupIds. OnTabWidgets reads that map to build a selected tab's widgets, so titles must be
 * gathered first. OpenAttrWidget sets a flag that the Attr group reads to open its attribute
 * sub-tab on the third page.
 */
using Lannono.Proto.CS;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using System.Collections.Generic;
using UnityEngine;

namespace Lannono.UI.Culture.Role
{
    public class RoleTabWidget : MajorTabWidget<RoleTabWidget>
    {
        private bool _selectedAttrTab;
        public ulong RoleId { get; set; }

        protected override void OnGetTitles(List<string> titles)
        {
            // Walks RoleTabIdx values starting at Bag while their integer value stays below 5.
            for (RoleTabIdx r = RoleTabIdx.Bag; (int)r < 5; r++)
            {
                switch (r)
                {
                    case RoleTabIdx.Bag:
                    case RoleTabIdx.Card:
                    case RoleTabIdx.Warehouse:
                        // Bag, Card and Warehouse are skipped unless RoleId is the main role's id.
                        if (RoleId != Helper.MainRole.Id)
                            continue;
                        break;
                }

                // Card and Warehouse are then skipped for every role, so only the remaining groups
                // in range get a tab.
                if (r == RoleTabIdx.Card || r == RoleTabIdx.Warehouse)
                    continue;

                // The position is the count of titles already added, so skipped groups leave no
                // gaps; for the main role, Bag becomes tab 0. Dictionary.Add throws if a position
                // is registered twice.
                _groupIds.Add((Base.TabIdx)titles.Count, r);
                // Title keys are built from the enum name in lower case; for example,
                // RoleTabIdx.Bag gives ui_tab_bag.
                titles.Add(Language.GetStr(string.Format("ui_tab_{0}", r).ToLower()));
            }
        }

        public void OpenAttrWidget()
        {
            // Only the main role can jump here. The flag is set before SetTabIdx so it is already
            // in place if that call builds the tab's widgets.
            if (RoleId == MainRole.Id)
            {
                _selectedAttrTab = true;
                SetTabIdx(Base.TabIdx.Second);
            }
        }

        protected override void OnTabWidgets(Base.TabIdx tabIdx, List<Lannono.View.MonoBehaviourEx> widgets)
        {
            // Indexing throws KeyNotFoundException for a tab position that OnGetTitles did not
            // register.
            RoleTabIdx type = _groupIds[tabIdx];

            switch (type)
            {
                case RoleTabIdx.Attr:
                    RolePanelWidget rolePanelWidget = Widget<RolePanelWidget>.Create("");
                    rolePanelWidget.RoleId = RoleId;
                    rolePanelWidget.PanleType = RoleId == Helper.MainRole.Id ? RolePanelWidget.RolePanleType.RPTMainRole : RolePanelWidget.RolePanleType.RPTOtherRole;
                    widgets.Add(rolePanelWidget);

                    // Other roles get the equip panel here because they have no Bag tab, which is
                    // where the main role's equip panel appears.
                    if (RoleId != Helper.MainRole.Id)
                    {
                        EquipPanelWidget equipPanelWidget = Widget<EquipPanelWidget>.Create("");
                        equipPanelWidget.RoleId = RoleId;
                        widgets.Add(equipPanelWidget);
                    }

                    RoleAttrTabWidget roleAttrTabWidget = Widget<RoleAttrTabWidget>.Create("Common/NewRightTop4TabWidget");
                    roleAttrTabWidget.RoleId = RoleId;
                    if (_selectedAttrTab)
                        roleAttrTabWidget.SetTabIdx(Base.TabIdx.Third);
                    widgets.Add(roleAttrTabWidget);

                    break;
                case RoleTabIdx.Amulet:
                    AmuletPanelWidget amuletPanelWidget = Widget<AmuletPanelWidget>.Create("");
                    amuletPanelWidget.RoleId = RoleId;
                    widgets.Add(amuletPanelWidget);
                    // For another role the right side shows its attributes; the main role gets its
                    // amulet bag page instead.
                    if (RoleId != Helper.MainRole.Id)
                    {
                        RoleAttrTabWidget roleAttrTabWidget2 = Widget<RoleAttrTabWidget>.Create("Common/NewRightTop4TabWidget");
                        roleAttrTabWidget2.RoleId = RoleId;
                        widgets.Add(roleAttrTabWidget2);
                    }
                    else
                    {
                        widgets.Add(Widget<Item.AmuletBagPageWidget>.Create("Culture/Item/NewBagPageWidget"));
                    }
                    break;
                case RoleTabIdx.Bag:
                    RolePanelWidget rolePanelWidget1 = Widget<RolePanelWidget>.Create("");
                    rolePanelWidget1.RoleId = RoleId;
                    widgets.Add(rolePanelWidget1);

                    EquipPanelWidget equipPanelWidget1 = Widget<EquipPanelWidget>.Create("");
                    equipPanelWidget1.RoleId = RoleId;
                    widgets.Add(equipPanelWidget1);

                    Item.RoleBagTabWidget roleBagTabWidget = Widget<Item.RoleBagTabWidget>.Create("Common/NewRightTop4TabWidget");
                    // Unlike the other sub-widgets, the bag tab widget is shown explicitly as soon
                    // as it is created.
                    roleBagTabWidget.Show();
                    widgets.Add(roleBagTabWidget);
                    break;
                case RoleTabIdx.Card:
                    RolePanelWidget rolePanelWidget2 = Widget<RolePanelWidget>.Create("");
                    rolePanelWidget2.RoleId = RoleId;
                    widgets.Add(rolePanelWidget2);

                    Item.CardBagPageWidget cardBagPageWidget = Widget<Item.CardBagPageWidget>.Create("Culture/Item/NewBagPageWidget");
                    widgets.Add(cardBagPageWidget);
                    break;
                case RoleTabIdx.Warehouse:
                    widgets.Add(Widget<Item.WarehouseTabWidget>.Create("Common/LeftTop4TabWidget"));
                    widgets.Add(Widget<Item.LinkageRoleBagTabWidget>.Create("Common/NewRightTop4TabWidget"));
                    break;
                case RoleTabIdx.Info:
                    RolePanelWidget rolePanelWidget3 = Widget<RolePanelWidget>.Create("");
                    rolePanelWidget3.RoleId = RoleId;
                    widgets.Add(rolePanelWidget3);

                    RoleInfoTabWidget roleInfoTabWidget = Widget<RoleInfoTabWidget>.Create("Common/NewRightTop4TabWidget");
                    roleInfoTabWidget.RoleId = RoleId;
                    widgets.Add(roleInfoTabWidget);
                    break;
                default:
                    break;
            }
        }

        protected Dictionary<Base.TabIdx, RoleTabIdx> _groupIds = new Dictionary<Base.TabIdx, RoleTabIdx>();
    }
}
