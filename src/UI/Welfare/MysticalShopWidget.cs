/*
 * The mystery shop panel. Each enable requests the goods; the info reply stores the refresh
 * countdown and rebuilds the cell list from WelfareShop's ids, marking bought entries. A repeating
 * one-second timer lowers the countdown and shows it as hours, minutes and seconds. When the
 * countdown reaches zero after having run, the timer requests the goods once more. Refresh events
 * also rebuild the list.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Welfare
{
    public class MysticalShopWidget : Widget<MysticalShopWidget>
    {
        private Transform _content;
        private Transform _timer;
        private int _time;
        private Text _timerT;

        private bool _isUpdate;
        private Timer _timerClock;

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>{
                (int)MsgIDCS.DailyActBuyMysteryShopRes,
                (int)MsgIDCS.CommonRes});
        }

        public override void Awake()
        {
            Utils.FindComponent<Text>(transform, "bg/time").text = Language.GetStr("ui_welfare_shop_refreshtip");
            _content = transform.Find("bg/scroll/content");
            _timer = transform.Find("bg/time");
            _timerT = Utils.FindComponent<Text>(transform, "bg/time/text");

            this._isUpdate = false;
            // A repeating 1000 ms timer drives TimeClock; OnDestroy flags it for deletion.
            this._timerClock = Helper.TimerHeap.CreateTimer(1000, TimeClock, null, true);

            EvtDispatcher.Register((int)MsgIDCS.DailyActGetMysteryShopInfoRes, OnWelfareMysticalShopInfoRes);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            this._timerClock.DeleteTag = true;
            EvtDispatcher.Remove((int)MsgIDCS.DailyActGetMysteryShopInfoRes, OnWelfareMysticalShopInfoRes);
        }

        void OnWelfareMysticalShopInfoRes(object obj)
        {
            DailyActGetMysteryShopInfoRes data = obj as DailyActGetMysteryShopInfoRes;
            // refresh_time is a count of seconds; TimeClock takes one off per tick.
            this._time = data.refresh_time;
            // The goods come with this answer, after the widget was shown: the list is built from them.
            CreateItems();
            // An immediate tick shows the countdown without waiting a second; this tick also takes
            // one second off.
            TimeClock(null);
        }

        public override void OnEnable()
        {
            Helper.MainRole.WelfareShop.GetItemsReq();
        }

        /// <summary>
        /// Pads to two digits: 5 gives "05" and 12 gives "12".
        /// </summary>
        private string TimeShow(int time)
        {
            if (time <= 9)
            {
                return string.Format("0{0}", time);
            }
            return time.ToString();
        }

        void TimeClock(object obj)
        {
            if (gameObject != null)
            {
                if (this._time > 0)
                {
                    // The value is lowered before display, so the first tick already shows one
                    // second less.
                    this._time--;

                    // For example, 3726 is lowered to 3725, which shows as "01：02：05": 3725 / 3600
                    // is 1, 125 / 60 is 2, and 125 % 60 is 5.
                    this._timerT.text =
                        TimeShow(this._time / 3600) + "：" +
                        TimeShow((this._time % 3600) / 60) + "：" +
                        TimeShow(this._time % 3600 % 60);

                    // This marks that the countdown has run, so reaching zero triggers one
                    // request; clearing the flag afterwards stops any repeat while the countdown
                    // stays at zero.
                    if (!this._isUpdate)
                    {
                        this._isUpdate = true;
                    }
                }
                else if (this._isUpdate)
                {
                    Helper.MainRole.WelfareShop.GetItemsReq();
                    this._isUpdate = false;
                }
            }
        }

        protected override void OnRefresh()
        {
            CreateItems();
        }

        void CreateItems()
        {

            List<int> ids = Helper.MainRole.WelfareShop.GetItems();

            // The old cells are destroyed before the current ids are rebuilt, so cells do not pile
            // up.
            Utils.DestroyChilds(this._content);

            for (int i = 0; i < ids.Count; i++)
            {
                MysticalShopGridWidget shopGrid = MysticalShopGridWidget.Create("");
                shopGrid.Init(WelfareShop.GetUnit(ids[i]));
                Utils.SetParent(_content, shopGrid.transform);

                if (Helper.MainRole.WelfareShop.IsBought(ids[i]))
                {
                    shopGrid.SetNotBuy();
                }
            }
        }
    }
}
