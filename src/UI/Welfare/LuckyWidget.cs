/*
 * A base class for a lottery panel. Subclasses supply the costs, the button texts, the cost icon,
 * the item list and the request and click handlers by overriding the virtual methods. Awake reads
 * the costs and wires the buttons. Start calls Init to fill the labels, then puts one grid widget
 * per item under a numbered child of the content. When a subclass passes the server's awards to
 * Lottoing, Update moves a highlight around the grids step by step. Once the stop time has passed,
 * it halts on a grid whose item param matches an award and reports that award. It then spins again
 * for each award still left.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Welfare
{
    public class LuckyWidget<T> : Widget<T> where T : LuckyWidget<T>, new()
    {
        protected LottoType _lottoType;

        private int _leftCost;
        private int _rightCost;

        /// <summary>
        /// Index into _idGrids of the next grid to highlight; it is not reset between spins, so a
        /// new spin starts where the last one stopped.
        /// </summary>
        private int _pos;
        /// <summary>
        /// Time.time at which the next highlight step may run.
        /// </summary>
        private float _timer;
        private float _interval;
        /// <summary>
        /// Until Time.time passes this value, steps only move the highlight and do not check for a
        /// matching award.
        /// </summary>
        private float _stopTime;
        /// <summary>
        /// Update does nothing unless this is true; Lottoing and RenewLotto set it, and a match
        /// clears it.
        /// </summary>
        private bool _lottoing;
        private string _leftLottoText;
        private Transform _content;
        private Transform _mask;
        private Text _lottoOnce;
        private List<LottoData> _awards;
        private List<IDGrid> _idGrids;

        public override void Awake()
        {
            // The costs are read here, before Start calls Init, so Init can format them into the
            // button texts and cost labels.
            this._leftCost = GetLeftCost();
            this._rightCost = GetRightCost();

			this._pos = 0;
            this._timer = 0;
			this._interval = 0.01f;
			this._stopTime = 0;
            this._lottoing = false;
            this._leftLottoText = "";
            this._awards = new List<LottoData>();
            this._idGrids = new List<IDGrid>();
            this._content = transform.Find("bg/content");
            _mask = transform.Find("mask");
            _mask.gameObject.SetActive(false);

            this._lottoOnce = Utils.FindComponent<Text>(transform, "bg/bg2/pray/btn1/text");

            Utils.FindComponent<Button>(transform, "bg/bg2/pray/btn1").onClick.AddListener(OnLeftClick);
            Utils.FindComponent<Button>(transform, "bg/bg2/pray/btn2").onClick.AddListener(OnRightClick);

            Utils.FindComponent<Button>(transform, "bg/bg2/pray/tip").onClick.AddListener(OnTipClick);
            WidgetHotFixMgr.Instance.AddToUpdate(this);
        }

        public override void OnEnable()
        {
            // Each time the panel is enabled, the subclass sends its request.
            SendReq();
        }

        protected override void OnRefresh()
        {
        }

        protected virtual void Init()
        {
            this._leftLottoText = GetLeftBtnStr();

            // The subclass text is a format string with {0} for the cost; a text "Draw {0}" with a
            // cost of 10 becomes "Draw 10".
            this._lottoOnce.text = string.Format(_leftLottoText, _leftCost.ToString());

            string rightLottoText = GetRightBtnStr();
            Utils.FindComponent<Text>(transform, "bg/bg2/pray/btn2/text").text = string.Format(rightLottoText, _rightCost.ToString());

            Utils.FindComponent<Text>(transform, "bg/bg2/pray/limitTip").text       = Language.GetStr("ui_lucky_tip");
            Utils.FindComponent<Text>(transform, "bg/bg2/pray/keyInfo/limit").text  = Language.GetStr("ui_lucky_have");

            string iconName = GetConsumeIcon();
            Utils.FindComponent<Image>(transform, "bg/bg2/pray/keyInfo/lunckyKey").sprite    = ResourceMgr.LoadSprite(string.Format("Welfare/{0}", iconName));

            Utils.FindComponent<Text>(transform, "bg/bg2/pray/consumeOnce/limit").text         = Language.GetStr("ui_lucky_consume");
            Utils.FindComponent<Image>(transform, "bg/bg2/pray/consumeOnce/lunckyKey").sprite   = ResourceMgr.LoadSprite(string.Format("Welfare/{0}", iconName));
            Utils.FindComponent<Text>(transform, "bg/bg2/pray/consumeOnce/luckyCount").text     = this._leftCost.ToString();

			Utils.FindComponent<Text>(transform, "bg/bg2/pray/consumeFive/limit").text       = Language.GetStr("ui_lucky_consume");
            Utils.FindComponent<Image>(transform, "bg/bg2/pray/consumeFive/lunckyKey").sprite = ResourceMgr.LoadSprite(string.Format("Welfare/{0}", iconName));
            Utils.FindComponent<Text>(transform, "bg/bg2/pray/consumeFive/luckyCount").text   = this._rightCost.ToString();

            Utils.FindComponent<Text>(transform, "bg/bg2/pray/refreshTip/text").text    = Language.GetStr("ui_refresh_limt");
        }

        protected virtual void SendReq()
        {
        }

        protected virtual void OnLeftClick()
        {
        }

        protected virtual void OnRightClick()
        {
        }

        protected virtual void OnTipClick()
        {
        }

        protected virtual string GetConsumeIcon()
        {
            return string.Empty;
        }

        protected virtual int GetLeftCost()
        {
            return 0;
        }

        protected virtual int GetRightCost()
        {
            return 0;
        }

        protected virtual string GetLeftBtnStr()
        {
            return string.Empty;
        }

        protected virtual string GetRightBtnStr()
        {
            return string.Empty;
        }

        protected virtual void OnLottoingOver(int awradID)
        {
        }

        public override void Start()
        {
            // Init runs before base.Start and before the grids are built.
            Init();
            base.Start();

            ICollection<LottoData> list = GetItems();

            int i = 1;
            foreach (var item in list)
            {
                LottoData temp = item;
                // Items go in collection order into content children named "1", "2" and so on, so
                // the item order defines the ring order the highlight follows.
                Transform monentObj = this._content.Find((i++).ToString());

                LuckyGridWidget gridWidget = GetGridWidget();
                gridWidget.Init(temp);
              
                Utils.SetParent(monentObj, gridWidget.transform);
                // Update uses the list order of these entries as the ring, and their lottodata to
                // match awards.
                IDGrid data = new IDGrid{ID = item.id, lottodata = temp, Grid = gridWidget};
                this._idGrids.Add(data);
            }
        }

        protected virtual LuckyGridWidget GetGridWidget()
        {
            LuckyGridWidget gridWidget = LuckyGridWidget.Create("");
            return gridWidget;
        }

        public override void Update()
        {
            if (_lottoing)
            {
                if(Time.time > _timer)
                {
                    // The previous grid is unmarked; when _pos is 0, the previous grid is the last
                    // one, which closes the ring.
                    if((_pos - 1) < 0)
                    {
                        _idGrids[_idGrids.Count - 1].Grid.Choose(false);
                    } 
                    else
                    {
                        _idGrids[_pos - 1].Grid.Choose(false);
                    }

                    _idGrids[_pos].Grid.Choose(true);

                    if(Time.time > _stopTime)
                    {
                        // From here on, steps run at 0.05 s, and the current grid's item param is
                        // compared with each remaining award; the first match stops the spin.
                        _interval = 0.05f;
                        for (int i = 0; i < _awards.Count; i++)
                        {
                            if (_idGrids[_pos].lottodata.item.param == _awards[i].item.param)
                            {
                                _lottoing = false;
                                _idGrids[_pos].Grid.IsAward(true);
                                LottoingOver(i);
                                // The award is removed only after LottoingOver has read its id and
                                // checked the count, so that check still counts this award.
                                _awards.Remove(_awards[i]);
                                break;
                            }
                        }
                    }

                    _timer = Time.time + _interval;
                    _pos ++;
                    // After each full lap, the step interval changes: it is halved while more than
                    // 2 s remain before the stop time, otherwise it grows by 0.01 s. Lottoing sets
                    // the stop time 1 s ahead, so each lap slows the steps; for example, with 8
                    // grids, the second lap steps every 0.02 s.
                    if (_pos == _idGrids.Count)
                    {
                        _pos = 0;
                        
                        if((_stopTime - Time.time) > 2)
                        {
                            _interval *= 0.5f;
                        }
                        else
                        {
                            _interval += 0.01f;
                        }
                    }
                }
            }
        }
        
        protected virtual ICollection<LottoData> GetItems()
        {
            List<LottoData> lottos = new List<LottoData>();
            return lottos;
        }

        /// <summary>
        /// Starts a spin for the server's awards; an award's grid is found by matching item param,
        /// not by position.
        /// </summary>
        protected void Lottoing(List<LottoData> awards)
        {
             // The mask is shown before the empty check. An empty award list hides it again,
             // since no spin runs.
             _mask.gameObject.SetActive(true);
            // The list is kept by reference, and matched awards are removed from it as each spin
            // ends.
            this._awards = awards;

            if(this._awards.Count < 1)
            {
                _mask.gameObject.SetActive(false);
                return;
            }

            // Clears the award and highlight marks left by any earlier spin.
            for(int i = 0; i < _idGrids.Count; i ++)
            {
                _idGrids[i].Grid.IsAward(false);
                _idGrids[i].Grid.Choose(false);
            }
            
            _lottoing = true;
            
            // Steps start at 0.01 s, and matching begins after one second.
            _interval = 0.01f;
            _timer = Time.time + _interval;
            _stopTime = Time.time + 1f;
        }

        /// <summary>
        /// Starts the next spin for a remaining award with no delay before matching, since the stop
        /// time equals the next step time; the 0.05 s interval from the last stop is kept.
        /// </summary>
        private void RenewLotto()
        {
            _lottoing = true;

            _timer = Time.time + _interval;
            _stopTime = _timer;
        }

        /// <summary>
        /// pos indexes _awards, not the grid ring.
        /// </summary>
        private void LottoingOver(int pos)
        {
            this.OnLottoingOver(this._awards[pos].id);

            // The count still includes the award just reported, so more than one means another
            // spin is due; otherwise the mask is hidden.
            if(this._awards.Count > 1)
            {
                RenewLotto();
                return;               
            }

            _mask.gameObject.SetActive(false);
        }

        private struct IDGrid
        {
            public int ID;
            public LuckyGridWidget Grid;
            public LottoData lottodata;
        }
    }
}
