/*
 * Drives the welfare lottery panel. It requests lottery info, shows the key count, the free-draw
 * state and a refresh countdown, sends one- or five-draw requests, and collects drawn awards into
 * a result widget. Awake finds the UI parts, subscribes OnLottoRes and OnLottoInfoRes to the event
 * dispatcher and starts a timer, and OnDestroy undoes both. An info response seeds _flushTimer,
 * which TimerUpdate lowers by one per call; once a running countdown reaches zero, TimerUpdate
 * asks for info again through SendReq. A draw response maps each returned id to a lotto entry and
 * hands the list to Lottoing, and OnLottoingOver adds each finished award to a
 * WelfareLottoAwardWidget, creating that widget on first use.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Lannono.UI.Welfare
{
    public class WelfareLuckyWidget : LuckyWidget<WelfareLuckyWidget>
    {
        private Text _keyCount;
        private UnityEngine.Transform _consumeOnce;
        private Text _refreshTip;
        private Text _refreshTipLimit;
        private Text _lottoOnce;

        /// <summary>
        /// Seconds left until the lottery refreshes, as counted down by TimerUpdate. It is
        /// overwritten by refresh_time in every info response.
        /// </summary>
        private float _flushTimer = 0;
        /// <summary>
        /// True while a countdown is running, so that reaching zero triggers exactly one SendReq
        /// rather than one on every tick.
        /// </summary>
        bool _isUpdate = false;
        private Timer _timer;

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int> {
                3163,
                3121,
                5607  });
        }

        public override void Awake()
        {
            base.Awake();

            _keyCount = Utils.FindComponent<Text>(this.transform, "bg/bg2/pray/keyInfo/luckyCount");
            _consumeOnce = this.transform.Find("bg/bg2/pray/consumeOnce");
            _refreshTip = Utils.FindComponent<Text>(this.transform, "bg/bg2/pray/refreshTip");
            _refreshTipLimit = Utils.FindComponent<Text>(this.transform, "bg/bg2/pray/refreshTip/text");
            // Hidden until an info response says whether the next draw is free.
            _refreshTip.gameObject.SetActive(false);
            _lottoOnce = Utils.FindComponent<Text>(this.transform, "bg/bg2/pray/btn1/text");
            EvtDispatcher.Register((int)Logic.EvtType.WelfareLottoRes, OnLottoRes);
            EvtDispatcher.Register((int)Logic.EvtType.WelfareLottoInfoRes, OnLottoInfoRes);
            // Timer that calls TimerUpdate. OnDestroy flags it for deletion.
            _timer = Helper.TimerHeap.CreateTimer(1000, TimerUpdate, null, true);
            _isUpdate = false;
        }


        public override void OnDestroy()
        {
            base.OnDestroy();
            // Reverses Awake: the timer is flagged through DeleteTag and both dispatcher handlers
            // are removed.
            _timer.DeleteTag = true;
            EvtDispatcher.Remove((int)Logic.EvtType.WelfareLottoRes, OnLottoRes);
            EvtDispatcher.Remove((int)Logic.EvtType.WelfareLottoInfoRes, OnLottoInfoRes);
        }

        void OnLottoInfoRes(object obj)
        {
            DailyActGetLottoInfoRes ack = obj as DailyActGetLottoInfoRes;
            IsFree(ack.lotto_info.is_free);
            _keyCount.text = "" + ack.lotto_info.currency;
            _flushTimer = ack.lotto_info.refresh_time;
            // Runs one tick at once so the countdown text and the limit label show the new value
            // without waiting for the timer; this also takes one unit off _flushTimer.
            TimerUpdate(null);
        }


        protected override void SendReq()
        {
            MainRole.Welfare.GetLottoInfoReq();
        }



        /// <summary>
        /// Pads to two digits: 5 becomes "05", 0 becomes "00", and 12 stays "12".
        /// </summary>
        private string TimeShow(int time)
        {
            if (time <= 9)
            {
                return string.Format("0{0}", time);
            }
            else
            {
                return time.ToString();
            }
        }

        private void TimerUpdate(object obj)
        {
            if (this.gameObject != null)
            {
                if (_flushTimer > 0)
                {
                    _flushTimer--;
                    // Splits the remaining value into hours, minutes and seconds joined by
                    // full-width colons. For example, 3725 is first decremented to 3724, giving
                    // 3724/3600 = 1, 124/60 = 2 and 124%60 = 4, which is shown as 01：02：04.
                    _refreshTip.text = TimeShow((int)(_flushTimer / 3600)) + "：" + TimeShow((int)(_flushTimer % 3600) / 60) + "：" + TimeShow((int)(_flushTimer % 3600) % 60);
                    _refreshTipLimit.gameObject.SetActive(true);
                    if (!_isUpdate)
                    {
                        _isUpdate = true;
                    }
                }
                else
                {
                    _refreshTipLimit.gameObject.SetActive(false);
                    // Only a countdown that actually ran requests fresh info; without this flag, a
                    // value already at zero would resend the request on every tick.
                    if (_isUpdate)
                    {
                        SendReq();
                        _isUpdate = false;
                    }
                }
            }
        }

        protected override string GetConsumeIcon()
        {
            return Language.GetStr("ui_lucky_sign_icon");
        }

        /// <summary>
        /// A free draw shows the free label and hides the cost and the countdown. Otherwise the
        /// button shows the one-draw cost from GetLeftCost formatted into GetLeftBtnStr.
        /// </summary>
        private void IsFree(bool isFree)
        {
            if (isFree)
            {
                _lottoOnce.text = Language.GetStr("ui_welfare_lucky_free"); ;
                _consumeOnce.gameObject.SetActive(false);
                _refreshTip.gameObject.SetActive(false);
            }
            else
            {
                _lottoOnce.text = string.Format(GetLeftBtnStr(), GetLeftCost().ToString());
                _consumeOnce.gameObject.SetActive(true);
                _refreshTip.gameObject.SetActive(true);
            }
        }

        protected override void OnTipClick()
        {
            PrayRuleWidget widget = Widget<PrayRuleWidget>.Create("");
            widget.SetTitle("ui_phase_welfare_ruleTip", "ui_phase_welfare_rule");
            widget.SinkWidget(false);
        }

        protected override void OnLeftClick()
        {
            // Requests one draw; OnRightClick requests five, matching the lotto_expend_one and
            // lotto_expend_five costs.
            MainRole.Welfare.DailyActLottoReq(1);
        }

        protected override void OnRightClick()
        {
            MainRole.Welfare.DailyActLottoReq(5);
        }

        protected override int GetLeftCost()
        {
            return Hades.DataMgr.Wrapper.MiscHash.GetUnit("lotto_expend_one").value;
        }

        protected override int GetRightCost()
        {
            return Hades.DataMgr.Wrapper.MiscHash.GetUnit("lotto_expend_five").value;
        }

        protected override string GetLeftBtnStr()
        {
            return Hades.DataMgr.Wrapper.Language.GetStr("ui_welfare_lotto_text");
        }

        protected override string GetRightBtnStr()
        {
            return Hades.DataMgr.Wrapper.Language.GetStr("ui_welfare_lotto_five_text");
        }

        protected override ICollection<Proto.FM.LottoData> GetItems()
        {
            return Hades.DataMgr.Wrapper.LottoHash.GetLottoCommon();
        }

        void OnLottoRes(object obj)
        {
            Proto.CS.DailyActLottoRes ack = obj as Proto.CS.DailyActLottoRes;
            // One returned id means a single draw and more than one means the five-draw kind. The
            // type is passed to the award widget when that widget is created.
            _lottoType = LottoType.LT_One;
            if (ack.ids.Count > 1)
            {
                _lottoType = LottoType.LT_Five;
            }
            // An empty id list leaves the panel untouched and makes no Lottoing call.
            if (ack.ids.Count > 0)
            {
                List<Proto.FM.LottoData> items = new List<LottoData>();
                for (int i = 0; i < ack.ids.Count; i++)
                {
                    items.Add(Hades.DataMgr.Wrapper.WelfareLotto.GetUnit(ack.ids[i]));
                }
                Lottoing(items);
            }
        }

        protected override void OnLottoingOver(int awardID)
        {
            // Reuses an open award widget so the awards of a multi-draw gather in one place. Only
            // a newly created widget gets Init with the current draw type.
            WelfareLottoAwardWidget widget = Widget<WelfareLottoAwardWidget>.GetWidget();
            if (widget == null)
            {
                widget = Widget<WelfareLottoAwardWidget>.Create("");
                widget.Init(_lottoType);
                widget.SinkWidget(false);
            }
            // GetUnit is called with false here, unlike in OnLottoRes. An id with no entry is
            // skipped instead of being added.
            Hades.Proto.FM.LottoData Data = Hades.DataMgr.Wrapper.WelfareLotto.GetUnit(awardID, false);
            if (Data == null)
            {
                return;
            }
            widget.AddItem(Data);
        }
    }

}
