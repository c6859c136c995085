/*
 * One row in a welfare gift list: limit and tip labels, a row of reward item grids, and a
 * three-way button area. Init stores the claim callback and data, translates the four given keys,
 * builds reward grids through the overridable OnInit, and shows the button for the given state.
 * Pressing get switches the row to claimed, dispatches EVT_SDK_WELFAREEND with the data, and then
 * calls the stored callback. TabWelfareWidget drives this class and chooses the state.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Logic;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;

namespace Lannono.UI.Welfare
{
    public class WelfareGiftWidget : Widget<WelfareGiftWidget>
    {
        private Action<object> _callBack;
        private Text _limintText;
        private Text _tipsText;
        private Transform _content;
        private Transform _received;
        private Button _get;
        private Text _getText;
        private Transform _no;
        private Text _noText;
        /// <summary>
        /// Set by Init, and passed unchanged to both the SDK event and the claim callback.
        /// </summary>
        public object _welfareData;

        public enum GiftState
        {
            GS_PICK,    // 领取
            GS_LOCK,    // 无法领取
            GS_PICKED,  // 已领取
        }

        public override void Awake()
        {
            _limintText = Utils.FindComponent<Text>(transform, "limintText");
            _tipsText = Utils.FindComponent<Text>(transform, "tipsText");
            _content = transform.Find("scroll/content");
            _received = transform.Find("btns/received");
            _get = Utils.FindComponent<Button>(transform, "btns/get");
            // The button is flipped to claimed and the event dispatched before the callback runs,
            // without waiting for any reply.
            _get.onClick.AddListener(() =>
            {
                SetAwareBtn();
                _callBack?.Invoke(_welfareData);
            });
            _getText = Utils.FindComponent<Text>(_get.transform, "text");
            _no = transform.Find("btns/no");
            _noText = Utils.FindComponent<Text>(_no, "text");
        }

        private void SetAwareBtn()
        {
            _get.gameObject.SetActive(false);
            _received.gameObject.SetActive(true);

            EvtDispatcher.Dispatch((int)EventCmdID.EVT_SDK_WELFAREEND, _welfareData);
        }

        /// <summary>
        /// The text arguments are language keys, not display text. The state defaults to locked.
        /// </summary>
        public virtual void Init(object welfareData, string limintText, string tipsText, string getText, string noText, Action<object> onPick, GiftState state = GiftState.GS_LOCK)
        {
            _callBack = onPick;
            _limintText.text = Language.GetStr(limintText);
            _tipsText.text = Language.GetStr(tipsText);
            _getText.text = Language.GetStr(getText);
            _noText.text = Language.GetStr(noText);
            _welfareData = welfareData;

            OnInit(_welfareData);
           
            SetState(state);
        }

        protected virtual void OnInit(object welfareData)
        {
            // Casts with as, so data that is not a WelfareData needs an OverInit override, or the
            // prizes access fails.
            WelfareData welfareData1 = welfareData as WelfareData;
            
            for (int i = 0; i < welfareData1.prizes.Count; ++i)
            {
                TypeParamVal typeParamVal = welfareData1.prizes[i];
                switch ((GenralType)typeParamVal.type)
                {
                    case GenralType.ITEM:
                        // Item prizes use the fixed id 99, with val as the count.
                        AddItem(welfareData1, 99, typeParamVal.val);
                        break;
                    case GenralType.CARD:
                    case GenralType.WEAPON:
                        // Card and weapon prizes use param as the id and val as the count. Prizes
                        // of any other type add no grid.
                        AddItem(welfareData1, typeParamVal.param, typeParamVal.val);
                        break;
                    default:
                        break;
                }
            }
        }

        private void AddItem(WelfareData welfareData, int itemID, int count)
        {
            var g = Widget<AwardItemGrid>.Create("Culture/Item/BagGridWidget");
            g.IsBind = welfareData.is_bind;
            g.Id = (ulong)itemID;
            g.Count = count;
            Utils.SetParent(_content, g.transform);
        }

        /// <summary>
        /// Exactly one of the received, get, and no elements is visible for each of the three
        /// states.
        /// </summary>
        private void SetState(GiftState state)
        {
            _received.gameObject.SetActive(state == GiftState.GS_PICKED);
            _get.gameObject.SetActive(state == GiftState.GS_PICK);
            _no.gameObject.SetActive(state == GiftState.GS_LOCK);
        }
    }
}
