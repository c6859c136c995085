/*
 * Runs a face-to-face trade window with two FTFSwapPanel halves, the partner on the left and the
 * main role on the right. Items are offered by clicking the bag tab, which opens a quantity picker
 * and sends an add request; money typed on the own panel sends the same request with item 0. Lock
 * events from the dispatcher mark each side, and once both are locked a refresh enables the swap
 * button, whose confirmation sends the enter request. Closing the widget sends a cancel request
 * unless the trade ended or was entered first.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic;
using Lannono.Logic.Social;
using Lannono.Logic.Trade;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Culture.Item;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Trade
{
    public class FTFSwapWidget : Widget<FTFSwapWidget>
    {
        private FTFSwapPanel _target;
        private FTFSwapPanel _self;
        private Text _myState;
        private Text _targetState;
        private Button _lockBtn;
        private Button _swapBtn;
        /// <summary>
        /// Latches when the swap button is first enabled, so later refreshes cannot enable it again
        /// after it has been pressed.
        /// </summary>
        bool _isSwaping = false;

        public override void Awake()
        {
            //tab
            FTFSwapBagTabWidget tabWidget = Widget<FTFSwapBagTabWidget>.Create("Common/NewRightTop4TabWidget");
            tabWidget.SinkWidget(false);
            // Bag grid clicks feed OnGridClick, which starts offering an item.
            tabWidget.OnGridClick = OnGridClick;

            _lockBtn = Lannono.UI.Base.Utils.FindComponent<Button>(transform, "bg/lockBtn");
            _lockBtn.onClick.AddListener(OnLockBtn);
            Lannono.UI.Base.Utils.FindComponent<Text>(transform, "bg/lockBtn/Text").text = Hades.DataMgr.Wrapper.Language.GetStr("ui_ftf_trade_state_lock");     //锁定

            _swapBtn = Lannono.UI.Base.Utils.FindComponent<Button>(transform, "bg/swapBtn");
            _swapBtn.onClick.AddListener(OnSwapBtn);
            _swapBtn.interactable = false;
            _isSwaping = false;
            Lannono.UI.Base.Utils.FindComponent<Text>(transform, "bg/swapBtn/Text").text = Hades.DataMgr.Wrapper.Language.GetStr("ui_ftf_trade_enter");      //确认进入

            Lannono.UI.Base.Utils.FindComponent<Text>(transform, "bg/myState").text = Hades.DataMgr.Wrapper.Language.GetStr("ui_ftf_trade_my_state");          //我方状态
            _myState = Lannono.UI.Base.Utils.FindComponent<Text>(transform, "bg/myState/state");
            _myState.text = Hades.DataMgr.Wrapper.Language.GetStr("ui_ftf_trade_state_unlock");                                 //未锁定

            Lannono.UI.Base.Utils.FindComponent<Text>(transform, "bg/targetState").text = Hades.DataMgr.Wrapper.Language.GetStr("ui_ftf_trade_target_state");      //对方状态
            _targetState = Lannono.UI.Base.Utils.FindComponent<Text>(transform, "bg/targetState/state");
            _targetState.text = Hades.DataMgr.Wrapper.Language.GetStr("ui_ftf_trade_state_unlock");

            EvtDispatcher.Register((int)EventEnum.FTFSwapLock, OnSwapLock);
            EvtDispatcher.Register((int)EventEnum.FTFSwapEnter, OnSwapEnter);
            EvtDispatcher.Register((int)EventEnum.FTFSwapEnding, OnSwapEnding);
            EvtDispatcher.Register((int)EventEnum.FTFSwapCancel, OnSwapCancel);
            Init();
        }

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int> {4862, 4864, 4865, 4867,
                                                    4868, 4870, 4871, 4873,
                                                    4874, 4875, 4878, 4877, });
        }

        public void Init()
        {
            Transform leftTrans = transform.Find("bg/left");
            Transform rightTrans = transform.Find("bg/right");
            _target = new FTFSwapPanel();
            // The partner panel gets no money callback, so only the own panel reports changes to
            // OnMoneyChange.
            _target.Init(leftTrans, Helper.MainRole.FTFSwap.TargetID);
            _self = new FTFSwapPanel();
            _self.Init(rightTrans, Helper.MainRole.Id, OnMoneyChange);
        }

        protected override void OnRefresh()
        {
            // Both panels are redrawn from the swap state on every refresh; a side with no entry
            // yet keeps its current contents.
            SetPanelItem(MainRole.Id, _self, true);
            SetPanelItem(MainRole.FTFSwap.TargetID, _target);

            // Example: if a refresh finds both sides locked while _isSwaping is false, the button
            // is enabled once; any later refresh leaves it as OnSwapBtn set it.
            if (_self.IsLock() && !_isSwaping && _target.IsLock())
            {
                _swapBtn.interactable = true;
                _isSwaping = true;
            }
        }

        private void SetPanelItem(ulong roleid, FTFSwapPanel fTFSwapPanel, bool isSelf = false)
        {
            FTFSwapUpdateGoodsTrap target = MainRole.FTFSwap.GetItems(roleid);
            if (target != null)
                fTFSwapPanel.SetItem(target.items, target.money, isSelf);
        }

        #region Event
        private void OnSwapLock(object obj)
        {
            // The payload is a bool: true when the main role locked, false when the partner did.
            bool isSelf = (bool)obj;
            if (isSelf)
            {
                _myState.text = Hades.DataMgr.Wrapper.Language.GetStr("ui_ftf_trade_state_lock");
                _self.Lock(true);
            }
            else
            {
                _targetState.text = Hades.DataMgr.Wrapper.Language.GetStr("ui_ftf_trade_state_lock");
                _target.Lock(true);
            }
        }

        private void OnSwapEnter(object obj)
        {
        }

        private void OnSwapEnding(object obj)
        {
            // Stops OnDestroy from sending a cancel for a trade that is already over.
            _sendCancelReq = false;
            PopLayout();
        }

        private void OnSwapCancel(object obj)
        {
            // Shows the cancel notice, then closes the same way as a finished trade.
            EvtDispatcher.Dispatch((int)EventEnum.ErrCode, "ui_ftf_trade_cancel");
            OnSwapEnding(obj);
        }

        /// <summary>
        /// Cleared by OnSwapEnding, which OnSwapCancel also reaches, and by confirming the swap
        /// dialog.
        /// </summary>
        private bool _sendCancelReq = true;
        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)EventEnum.FTFSwapLock, OnSwapLock);
            EvtDispatcher.Remove((int)EventEnum.FTFSwapEnter, OnSwapEnter);
            EvtDispatcher.Remove((int)EventEnum.FTFSwapEnding, OnSwapEnding);
            EvtDispatcher.Remove((int)EventEnum.FTFSwapCancel, OnSwapCancel);

            // Closing while the trade is still open sends the cancel request.
            if (_sendCancelReq)
            {
                MainRole.FTFSwap.FTFSwapCancelReq();
            }
        }
        #endregion

        #region Btn
        private void OnGridClick(ulong id)
        {
            // Offers freeze once either side locks, and an id that has already been offered is not
            // offered twice.
            if (_self.IsLock() || _target.IsLock() || MainRole.FTFSwap.IsUpdatedItem(id))
                return;
            Debug.LogError(id);
            FTFSwapSellWidget swapWidget = FTFSwapSellWidget.Create("Trade/BuyItemPanel");
            swapWidget.SinkWidget(false);
            swapWidget.Init(OnSwap, id);
        }

        void OnSwap(ulong id, uint count)
        {
            // Reached from the quantity picker's accept with the picked count.
            MainRole.FTFSwap.SwapUpdateGoodsReq(FTFSwap.SwapOpType.SOT_Add, id, count);
        }

        private void OnMoneyChange(uint money)
        {
            // Money goes through the same add request, with item id 0 and count 0 plus the amount.
            MainRole.FTFSwap.SwapUpdateGoodsReq(FTFSwap.SwapOpType.SOT_Add, 0, 0, money, true);
        }

        /// <summary>
        /// 点击 锁定
        /// </summary>
        private void OnLockBtn()
        {
            // The lock button stays disabled for the rest of the window's life; nothing here turns
            // it back on.
            _lockBtn.interactable = false;
            if (_self.IsLock() == false)
            {
                MainRole.FTFSwap.SwapLockReq();
            }
            // Tells the user to wait while the partner has not locked yet.
            if (_target.IsLock() == false)
            {
                Lannono.Base.EvtDispatcher.Dispatch((int)EventEnum.ErrCode, Hades.DataMgr.Wrapper.Language.GetStr("ui_ftf_swap_wait"));
            }
        }

        /// <summary>
        /// 点击交易
        /// </summary>
        private void OnSwapBtn()
        {
            // Disabled before the check, so even when the dialog is declined the button stays off,
            // and _isSwaping keeps OnRefresh from enabling it again.
            _swapBtn.interactable = false;
            if (_self.IsLock() && _target.IsLock())
            {
                MessageBox.Open("ui_ftf_trade_check_trade", OnSwap, "确认");
            }
        }

        /// <summary>
        /// Dialog result: yes enters the trade and stops OnDestroy from sending a cancel; no
        /// cancels the trade right away.
        /// </summary>
        private void OnSwap(bool swap)
        {
            if (swap)
            {
                _sendCancelReq = false;
                MainRole.FTFSwap.SwapEnterReq();
            }
            else
            {
                MainRole.FTFSwap.FTFSwapCancelReq();
            }
        }
        #endregion
    }
}
