/*
 * Builds the smithing screen, with four major tabs for upgrade, refine, compose and decompose,
 * plus the bag tab widgets used beside the compose and decompose panels. SelectId and SelectTab
 * let a caller open the screen with an item already chosen. Each tab compares its own index with
 * SelectTab, and only on a match passes SelectId to its panel, bag page or the refine event.
 * ComposeBagTabWidget and DeComposeBagTabWidget each map four sub-tabs onto bag pages and raise an
 * event when a sub-tab turns on; the compose one sends no payload and the decompose one sends the
 * sub-tab index.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using Lannono.UI.Culture.Equip;
using Lannono.UI.Culture.Item;
using Lannono.View;
using System.Collections.Generic;
using UnityEngine;

namespace Lannono.UI.Culture.Role
{
    public class SmithingTabWidget : MajorTabWidget<SmithingTabWidget>
    {
        /// <summary>
        /// Event id dispatched with the selected id when the refine tab opens with a preselection.
        /// </summary>
        private const int MsgSmithingShowLv = (int)Logic.EvtType.RefineInitSetID;

        public override void Awake()
        {
            // Each decoration is moved to the first sibling slot, so the background, moved last,
            // ends at index 0 and the line at index 1. Unity UI draws earlier siblings first, so
            // both render beneath the children that follow.
            GameObject line = ResourceMgr.Instantiate("Prefabs/UI/Common/leftVerticalLine");
            Utils.SetParent(transform, line.transform);
            line.transform.SetAsFirstSibling();

            GameObject bg = ResourceMgr.Instantiate("Prefabs/UI/Common/RightBG");
            Utils.SetParent(transform, bg.transform);
            bg.transform.SetAsFirstSibling();
        }

        /// <summary>
        /// Id of the equip or item to preselect; it is used only by the tab whose index equals
        /// SelectTab.
        /// </summary>
        public ulong SelectId { get; set; }
        /// <summary>
        /// Compared with the integer value of each TabIdx in OnTabWidgets; a value that matches no
        /// tab preselects nothing.
        /// </summary>
        public int SelectTab { get; set; }

        protected override void OnGetTitles(List<string> titles)
        {
            titles.Add(Language.GetStr("ui_etipsbtntype_upgrade"));  //强化
            titles.Add(Language.GetStr("ui_etipsbtntype_refine"));   //精炼
            titles.Add(Language.GetStr("ui_etipsbtntype_compose"));  //合成
            titles.Add(Language.GetStr("ui_etipsbtntype_resolve"));  //分解
        }

        protected override string GetItemPath()
        {
            return "Prefabs/UI/Common/DefaultTab";
        }

        protected override void OnTabWidgets(Base.TabIdx tabIdx, List<Lannono.View.MonoBehaviourEx> widgets)
        {
            switch (tabIdx)
            {
                case TabIdx.First:
                    UpgradePanelWidget upgradePanelWidget = Widget<UpgradePanelWidget>.Create("");
                    // The panel and bag page receive SelectId only when this is the tab the caller
                    // asked for; otherwise both open with nothing chosen.
                    if (SelectTab == (int)tabIdx)
                        upgradePanelWidget.Init(SelectId);
                    widgets.Add(upgradePanelWidget);

                    UpgradeBagPageWidget upgradeBagPageWidget = Widget<UpgradeBagPageWidget>.Create("Culture/Item/BagPageWidget");
                    if (SelectTab == (int)tabIdx)
                        upgradeBagPageWidget.SelectId = SelectId;
                    widgets.Add(upgradeBagPageWidget);
                    break;

                case TabIdx.Second:
                    RefineTabWidget refineTabWidget = Widget<RefineTabWidget>.Create("");
                    widgets.Add(refineTabWidget);

                    RefineWidget refineWidget = Widget<RefineWidget>.Create("");
                    widgets.Add(refineWidget);

                    // The refine selection is passed by event rather than by setting a property.
                    // It is dispatched after RefineTabWidget and RefineWidget are created but
                    // before the bag page.
                    if (SelectTab == (int)tabIdx)
                        EvtDispatcher.Dispatch(MsgSmithingShowLv, SelectId, 0ul);

                    RefineBagPageWidget refineBagPageWidget = Widget<RefineBagPageWidget>.Create("Culture/Item/RefineBagPageWidget");
                    if (SelectTab == (int)tabIdx)
                        refineBagPageWidget.SelectId = SelectId;
                    widgets.Add(refineBagPageWidget);
                    break;

                case TabIdx.Third:
                    ComposePanelWidget composePanelWidget = Widget<ComposePanelWidget>.Create("");
                    widgets.Add(composePanelWidget);

                    // Compose has no preselection, so SelectId is ignored on this tab.
                    ComposeBagTabWidget composeBagTabWidget = Widget<ComposeBagTabWidget>.Create("Common/RightTop4TabWidget");
                    widgets.Add(composeBagTabWidget);
                    break;

                case TabIdx.Four:
                    DeComposePanelWidget deComposePanelWidget = Widget<DeComposePanelWidget>.Create("");
                    DeComposeBagTabWidget deComposeBagTabWidget = Widget<DeComposeBagTabWidget>.Create("Common/RightTop4TabWidget");
                    // The decompose bag opens on the sub-tab that matches the selected object. A
                    // main-role equip picks the first sub-tab; otherwise the item's ItemHash
                    // classify picks the second for GEM, the third for MATERIAL and the fourth for
                    // anything else.
                    if (SelectTab == (int)tabIdx)
                    {
                        deComposePanelWidget.Id = SelectId;

                        if (Helper.MainRole.Equips.Get(SelectId, false) != null)
                        {
                            deComposeBagTabWidget.SetTabIdx(TabIdx.First);
                        }
                        else
                        {
                            // If SelectId is neither a main-role equip nor a main-role item, no
                            // sub-tab is set and the bag keeps its default.
                            Logic.Culture.Item item = Helper.MainRole.Items.Get(SelectId, false);
                            if (item != null)
                            {
                                switch (ItemHash.GetUnit(item.ItemInfo.data_id, true).classify)
                                {
                                    case (int)ItemType.GEM:
                                        deComposeBagTabWidget.SetTabIdx(TabIdx.Second);
                                        break;
                                    case (int)ItemType.MATERIAL:
                                        deComposeBagTabWidget.SetTabIdx(TabIdx.Third);
                                        break;
                                    default:
                                        deComposeBagTabWidget.SetTabIdx(TabIdx.Four);
                                        break;
                                }
                            }
                        }
                    }

                    // The panel is added before the bag tab widget, the same order as on the other
                    // tabs.
                    widgets.Add(deComposePanelWidget);
                    widgets.Add(deComposeBagTabWidget);
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Four sub-tabs of the compose bag, each showing one category's compose page in the
    /// BagPageWidget prefab.
    /// </summary>
    public class ComposeBagTabWidget : TabWidget<ComposeBagTabWidget>
    {
        private const int MsgComposeTabChange = (int)Logic.EvtType.ChangeComposeType;

        /// <summary>
        /// Members are in title order, and OnTabWidgets casts the TabIdx straight to this enum, so
        /// this order must stay aligned with OnGetTitles.
        /// </summary>
        private enum ComposeBagTabIdx
        {
            Equip,
            Material,
            Consumable,
            Other,
        }

        protected override void OnGetTitles(List<string> titles)
        {
            titles.Add(Language.GetStr("ui_itemtype_itequip"));      //装备
            titles.Add(Language.GetStr("ui_itemtype_itmaterial"));   //材料
            titles.Add(Language.GetStr("ui_itemtype_itconsumable")); //消耗
            titles.Add(Language.GetStr("ui_itemtype_other"));        //其他
        }

        protected override string GetItemPath()
        {
           return "Prefabs/UI/Common/DefaultRight4Tab";
        }

        protected override void OnTabChange(bool isOn, int tabIdx)
        {
            base.OnTabChange(isOn, tabIdx);
            // Only the tab being switched on raises the event, and it carries no payload, so
            // listeners learn that a change happened but not which tab.
            if (isOn)
                EvtDispatcher.Dispatch(MsgComposeTabChange, null, 0ul);
        }

        protected override void OnTabWidgets(Base.TabIdx tabIdx, List<Lannono.View.MonoBehaviourEx> widgets)
        {
            // A TabIdx beyond the enum's range matches no case and adds no widgets.
            ComposeBagTabIdx type = (ComposeBagTabIdx)tabIdx;

            switch (type)
            {
                case ComposeBagTabIdx.Equip:
                    EquipComposeBagPageWidget equipBagPageWidget = Widget<EquipComposeBagPageWidget>.Create("Culture/Item/BagPageWidget");
                    widgets.Add(equipBagPageWidget);
                    break;
                case ComposeBagTabIdx.Material:
                    MaterialComposeBagPageWidget materialBagPageWidget = Widget<MaterialComposeBagPageWidget>.Create("Culture/Item/BagPageWidget");
                    widgets.Add(materialBagPageWidget);
                    break;
                case ComposeBagTabIdx.Consumable:
                    ConsumableComposeBagPageWidget consumableBagPageWidget = Widget<ConsumableComposeBagPageWidget>.Create("Culture/Item/BagPageWidget");
                    widgets.Add(consumableBagPageWidget);
                    break;
                case ComposeBagTabIdx.Other:
                    OtherComposeBagPageWidget otherTabWidget = Widget<OtherComposeBagPageWidget>.Create("Culture/Item/BagPageWidget");
                    widgets.Add(otherTabWidget);
                    break;

            }
        }
    }

    /// <summary>
    /// Same layout as ComposeBagTabWidget, but it builds the decompose pages; SmithingTabWidget
    /// chooses its starting sub-tab with SetTabIdx.
    /// </summary>
    public class DeComposeBagTabWidget : TabWidget<DeComposeBagTabWidget>
    {
        private const int MsgDecomposeTabChange = (int)Logic.EvtType.ChangeDeComposeType;

        /// <summary>
        /// Public, unlike the compose enum; its order must match the titles because OnTabWidgets
        /// casts TabIdx onto it.
        /// </summary>
        public enum DeComposeBagTabIdx
        {
            Equip,
            Material,
            Consumable,
            Other,
        }

        public ulong SelectId { get; set; }
        public int SelectTab { get; set; }

        protected override void OnGetTitles(List<string> titles)
        {
            titles.Add(Language.GetStr("ui_itemtype_itequip"));     //装备
            titles.Add(Language.GetStr("ui_itemtype_itmaterial"));  //材料
            titles.Add(Language.GetStr("ui_itemtype_itconsumable"));//消耗
            titles.Add(Language.GetStr("ui_itemtype_other"));       //其他
        }

        protected override string GetItemPath()
        {
            return "Prefabs/UI/Common/DefaultRight4Tab";
        }

        protected override void OnTabChange(bool isOn, int tabIdx)
        {
            base.OnTabChange(isOn, tabIdx);
            // Unlike the compose tabs, the event here carries the sub-tab index as an int.
            if (isOn)
                EvtDispatcher.Dispatch(MsgDecomposeTabChange, tabIdx, 0ul);
        }

        protected override void OnTabWidgets(Base.TabIdx tabIdx, List<Lannono.View.MonoBehaviourEx> widgets)
        {
            DeComposeBagTabIdx type = (DeComposeBagTabIdx)tabIdx;

            switch (type)
            {
                case DeComposeBagTabIdx.Equip:
                    EquipDeComposeBagPageWidget equipBagPageWidget = Widget<EquipDeComposeBagPageWidget>.Create("Culture/Item/BagPageWidget");
                    widgets.Add(equipBagPageWidget);
                    break;
                case DeComposeBagTabIdx.Material:
                    MaterialDeComposeBagPageWidget materialBagPageWidget = Widget<MaterialDeComposeBagPageWidget>.Create("Culture/Item/BagPageWidget");
                    widgets.Add(materialBagPageWidget);
                    break;
                case DeComposeBagTabIdx.Consumable:
                    ConsumableDeComposeBagPageWidget consumableBagPageWidget = Widget<ConsumableDeComposeBagPageWidget>.Create("Culture/Item/BagPageWidget");
                    widgets.Add(consumableBagPageWidget);
                    break;
                case DeComposeBagTabIdx.Other:
                    OtherDeComposeBagPageWidget otherBagPageWidget = Widget<OtherDeComposeBagPageWidget>.Create("Culture/Item/BagPageWidget");
                    widgets.Add(otherBagPageWidget);
                    break;

            }
        }
    }
}
