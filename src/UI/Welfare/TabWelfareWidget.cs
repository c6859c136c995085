/*
 * Generic base for scrolling welfare gift lists. Subclasses supply the data, the claim state, the
 * texts, and the claim action by overriding the virtual hooks. Awake attaches an UnlimitScrollView
 * to the scroll area and subscribes LoadItem to a subclass-chosen event and to WeExchangeCardRes.
 * LoadItem clears the list, sorts entries into claimable, locked, then claimed order, and queues
 * one item per entry. The scroll view then calls InitItem to bind each spawned prefab to a
 * WelfareGiftWidget. OnDestroy removes both subscriptions.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Lannono.UI.Welfare
{
    public class TabWelfareWidget<T> : Widget<T> where T : Widget<T>, new()
    {
        /// <summary>
        /// The count is passed to the scroll view only in Awake, so SetLoadCount takes effect only
        /// if it is called before base Awake runs.
        /// </summary>
        private int _loadCount = 7;
        private Transform _content;
        private UnlimitScrollView _unlimitScrollView;


        public override void Awake()
        {
            _content = transform.Find("bg/scroll/content");

            var scrollRect = transform.Find("bg/scroll").gameObject;

            _unlimitScrollView = scrollRect.AddComponent<UnlimitScrollView>();
            // The prefab path comes from the overridable GetPath.
            _unlimitScrollView.Init(_content as RectTransform, GetPath(), _loadCount);


            // SetRefresh is called again in OnDestroy to unsubscribe, so overrides must return the
            // same event each time.
            EvtDispatcher.Register((int)SetRefresh(), LoadItem);
            EvtDispatcher.Register((int)EvtType.WeExchangeCardRes, LoadItem);
        }

        protected virtual EvtType SetRefresh()
        {
            return EvtType.WelfareLevelRes;
        }
        public override void OnDestroy()
        {
            base.OnDestroy();

            EvtDispatcher.Remove((int)SetRefresh(), LoadItem);
            EvtDispatcher.Remove((int)EvtType.WeExchangeCardRes, LoadItem);
        }

        protected void SetLoadCount(int count)
        {
            _loadCount = count;
        }

        /// <summary>
        /// These empty overrides do not call the base, so any base OnEnable or OnRefresh work is
        /// skipped for every subclass.
        /// </summary>
        public override void OnEnable()
        {

        }

        protected override void OnRefresh()
        {

        }

        protected void LoadItem(object obj)
        {
            List<object> welfareDatas = GetWDatas();

            if (_content != null)
                Utils.DestroyChilds(_content);

            // Resets the scroll view before new items are queued, so items from an earlier load
            // are not kept.
            _unlimitScrollView.ReNew();

            welfareDatas = ItemSort(welfareDatas);

            for (int i = 0; i < welfareDatas.Count; ++i)
            {
                // A local copy per iteration, so each callback captures its own entry rather than
                // the loop variable.
                var welfare = welfareDatas[i];
                _unlimitScrollView.AddItem((UnityEngine.GameObject go) =>
                {
                    InitItem(go, welfare);
                });
            }
        }

        /// <summary>
        /// A grouping sort that keeps the original order within each group. For example, states
        /// [picked, pick, lock, pick] become [pick, pick, lock, picked]. Any state other than the
        /// three handled is dropped.
        /// </summary>
        private List<object> ItemSort(List<object> items)
        {
            List<object> items1 = new List<object>();
            List<object> items2 = new List<object>();
            List<object> items3 = new List<object>();
            List<object> items4 = new List<object>();

            foreach (var item in items)
            {
                switch (GetGiftState(item))
                {
                    case WelfareGiftWidget.GiftState.GS_PICK:
                        items1.Add(item);
                        break;
                    case WelfareGiftWidget.GiftState.GS_LOCK:
                        items3.Add(item);
                        break;
                    case WelfareGiftWidget.GiftState.GS_PICKED:
                        items2.Add(item);
                        break;
                }
            }
            items4.AddRange(items1);
            items4.AddRange(items3);
            items4.AddRange(items2);
            return items4;
        }

        private void InitItem(GameObject go, object wObject)
        {
            object welfareData = wObject;
            // The strings are language keys; WelfareGiftWidget.Init passes each one through
            // Language.GetStr.
            string limintText = GetLimintText(welfareData);
            string tipsText = GetTipsText(welfareData);
            string getText = GetPickUpBtnText();
            string noText = GetUnablePickUpBtnText();

            WelfareGiftWidget welfareGiftWidget = GetTab(go);
            WelfareGiftWidget.GiftState giftState = GetGiftState(welfareData);
            welfareGiftWidget.Init(welfareData, limintText, tipsText, getText, noText, PickUp, giftState);
        }

        protected virtual List<object> GetWDatas()
        {
            return new List<object>();
        }

        protected virtual string GetPath()
        {
            return "Prefabs/UI/Welfare/WelfareGiftWidget"; 
        }

        protected virtual WelfareGiftWidget GetTab(GameObject go)
        {
            // A fresh WelfareGiftWidget object is bound to the spawned prefab instead of being
            // created as a new prefab instance.
            var tab = new WelfareGiftWidget();
            tab.SetGameObject(go);
            return tab;
        }

        protected virtual void PickUp(object welfareData)
        {

        }

        private WelfareGiftWidget.GiftState GetGiftState(object welfareData)
        {
            // A null record means locked. A record with is_fetch set means claimed. Any other
            // record means claimable.
            CondFetch condFetch = GetGiftCondFetch(welfareData);
            WelfareGiftWidget.GiftState giftState = WelfareGiftWidget.GiftState.GS_LOCK;
            if (condFetch != null)
            {
                if (condFetch.is_fetch)
                {
                    giftState = WelfareGiftWidget.GiftState.GS_PICKED;
                }
                else
                    giftState = WelfareGiftWidget.GiftState.GS_PICK;
            }
            return giftState;
        }

        /// <summary>
        /// The default returns null, so entries stay locked unless a subclass overrides this.
        /// </summary>
        protected virtual CondFetch GetGiftCondFetch(object welfareData)
        {
            return null;
        }

        protected virtual string GetLimintText(object welfareData)
        {
            return string.Empty;
        }

        protected virtual int GetGiftLevel(object welfareData)
        {
            return 0;
        }

        protected virtual string GetTipsText(object welfareData)
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns a language key, not display text.
        /// </summary>
        protected virtual string GetPickUpBtnText()
        {
            return "ui_mail_accept";
        }

        protected virtual string GetUnablePickUpBtnText()
        {
            return string.Empty;
        }
    }
}
