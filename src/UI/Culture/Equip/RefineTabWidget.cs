/*
 * Hosts a four-tab refinement screen: new, upgrade, random and delete. Every tab body is created
 * from the same prefab path but as a different widget type. The screen tracks the current
 * equipment id and refine info from dispatcher events and passes both to each tab widget when it
 * is created. A refine-info event is only stored, so it reaches tabs created later. On an
 * equipment change or a tab-refresh event, TabIsShow hides the other entries and selects the first
 * tab when the equipment has no refinements; otherwise it shows every entry. A successful delete
 * pops the layout.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using Lannono.UI.Culture.Equip;
using Lannono.View;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Equip
{
    public class RefineTabWidget : MajorTabWidget<RefineTabWidget>
    {
        /// <summary>
        /// One prefab path shared by all four tab widgets.
        /// </summary>
        public const string path = "Culture/Equip/RefineGemsWidget";
        public ulong _equipID;
        public Hades.Proto.Com.RefineInfo _refineInfo;

        public override void Awake()
        {
            _equipID = 0;
            _refineInfo = null;
            // These registrations mirror the removals in OnDestroy.
            EvtDispatcher.Register((ushort)Hades.Proto.CS.ClientCmd.CLIENT_SELECT_REFINE, SetEquip);
            EvtDispatcher.Register((ushort)ClientCmd.CLIENT_REFINE_DELETE_OK, OnRefineDestroy);
            EvtDispatcher.Register((ushort)Hades.Proto.CS.ClientCmd.CLIENT_REFINE_INFO, SetRefineInfo);
            EvtDispatcher.Register((ushort)Hades.Proto.CS.ClientCmd.CLIENT_REFINE_TABREFRESH, OnTabRefresh);
            EvtDispatcher.Register((ushort)Hades.Proto.CS.ClientCmd.CLIENT_SET_REFINE_ID, InitSetID);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((ushort)Hades.Proto.CS.ClientCmd.CLIENT_SELECT_REFINE, SetEquip);
            EvtDispatcher.Remove((ushort)ClientCmd.CLIENT_REFINE_DELETE_OK, OnRefineDestroy);
            EvtDispatcher.Remove((ushort)Hades.Proto.CS.ClientCmd.CLIENT_REFINE_INFO, SetRefineInfo);
            EvtDispatcher.Remove((ushort)Hades.Proto.CS.ClientCmd.CLIENT_REFINE_TABREFRESH, OnTabRefresh);
            EvtDispatcher.Remove((ushort)Hades.Proto.CS.ClientCmd.CLIENT_SET_REFINE_ID, InitSetID); 
        }

        private void OnTabRefresh(object obj)
        {
            TabIsShow();
        }


        private void SetEquip(object obj)
        {
            // Unlike the gem widgets, this updates even when the id is unchanged and always
            // recomputes tab visibility.
            _equipID = (ulong)obj;
            TabIsShow();
        }

        private void InitSetID(object obj)
        {
            _equipID = (ulong)obj;
            TabIsShow();
        }

        private void SetRefineInfo(object obj)
        {
            // Stored only; tab widgets already built keep the info from their Init and handle this
            // event themselves.
            _refineInfo = obj as Hades.Proto.Com.RefineInfo;
        }



        private void OnRefineDestroy(object obj)
        {
            // A confirmed delete closes this whole layout.
            PopLayout();
        }

        /// <summary>
        /// 控制随机精炼界面显示
        /// </summary>
        private void TabIsShow()
        {
            Transform content = transform.Find("bg/element/ScrollView/Content");
            List<Hades.Proto.Com.RefineInfo> refineinfos = Helper.MainRole.Equips.Get(_equipID, true).EquipSpecInfo.refine_infos;
            // Does nothing until the tab entries exist.
            if (content.childCount > 0)
            {
                // With no refinements, only the first tab (new) is usable; checking it moves the
                // view off any hidden tab.
                if (refineinfos.Count <= 0)
                {
                    for (int i = 1; i < _content.childCount; i++)
                    { 
                        content.GetChild(i).gameObject.SetActive(false);
                        content.GetChild(i).GetComponent<Toggle>().isOn = false;
                    }
                    content.GetChild(0).GetComponent<Toggle>().isOn = true;
                    return;
                }
                // Once a refinement exists, every tab entry is shown again.
                for (int i = 0; i < content.childCount; i++)
                {
                    content.GetChild(i).gameObject.SetActive(true); 
                }

            }
        }

        protected override Transform GetContent()
        {
            return transform.Find("bg/element/ScrollView/Content");
        }

        protected override string GetItemPath()
        {
            return "Prefabs/UI/Common/DefaultTabLevel2";
        }

        protected override void OnGetTitles(List<string> titles)
        {
            // The title order must match the TabIdx cases in OnTabWidgets: new, upgrade, random,
            // delete.
            titles.Add(Language.GetStr("ui_refine_new"));
            titles.Add(Language.GetStr("ui_refine_upgrade"));
            titles.Add(Language.GetStr("ui_refine_random"));
            titles.Add(Language.GetStr("ui_refine_delete_2"));
        }

        protected override void OnTabWidgets(TabIdx tabIdx, List<MonoBehaviourEx> widgets)
        {
            switch (tabIdx)
            {
                case TabIdx.First:
                    {
                        var widget = Widget<RefineNewWidget>.Create(path);
                        // RefineNewWidget clears the filtered list in GetGems, so this type does
                        // not affect which gems it shows.
                        widget.Init(_equipID, _refineInfo, ItemEffectType.Refine);
                        widgets.Add(widget);
                    }
                    break;
                case TabIdx.Second:
                    {
                        var widget = Widget<RefineUpgradeWidget>.Create(path);
                        // The grid shows RefineUpgrade gems from the base filter, followed by the
                        // RefineUpgradeLv gems that RefineUpgradeWidget.GetGems appends.
                        widget.Init(_equipID, _refineInfo, ItemEffectType.RefineUpgrade);
                        widgets.Add(widget);
                    }
                    break;
                case TabIdx.Third:
                    {
                        var widget = Widget<RefineRandomWidget>.Create(path);
                        // The base GetGems leaves the list unchanged, so this tab shows exactly
                        // the RefineRandom gems.
                        widget.Init(_equipID, _refineInfo, ItemEffectType.RefineRandom);
                        widgets.Add(widget);
                    }
                    break;
                case TabIdx.Four:
                    {
                        var widget = Widget<RefineDeleteWidget>.Create(path);
                        widget.Init(_equipID, _refineInfo, ItemEffectType.RefineDel);
                        widgets.Add(widget);
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
