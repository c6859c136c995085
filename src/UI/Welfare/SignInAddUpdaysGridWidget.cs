/*
 * A single cumulative sign-in reward grid, keyed by the day count stored in _num. Init stores the
 * day count, wires the click, and draws the state from MainRole.Welfare.GetSignInAddUpDay. When
 * there is no record, the grid keeps its Awake defaults: "not picked" image shown and the
 * highlight hidden. A fetched record shows the opened sprite. An unfetched one shows the openable
 * sprite with the highlight. Clicking sends a fetch notice; if no record exists, it instead opens
 * a TreasureBoxTipWidget that previews the rewards for that day count.
 */
using DG.Tweening;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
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
    public class SignInAddUpdaysGridWidget : Widget<SignInAddUpdaysGridWidget>
    {
        private Text _text;
        private Button _pickUpd;
        private Image _pickup;
        private Image _nopick;
        private Image _bg;
        private Transform _light;

        /// <summary>
        /// The cumulative day count from WelfareData.unit; it is used both as the lookup key and as
        /// the number in the label.
        /// </summary>
        private int _num;

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>
            {
                (int)CsCmdTag.TAG_DAILY_GET_WEEKSIGNINFO_REQ,
                (int)CsCmdTag.TAG_CHAR_SC_LEVELUP,
            });
        }

        public override void Awake()
        {
            _text = Utils.FindComponent<Text>(transform, "bg/text");
            _pickup = Utils.FindComponent<Image>(transform, "pickup");
            _nopick = Utils.FindComponent<Image>(transform, "nopick");
            _pickUpd = transform.GetComponent<Button>();
            _bg = Utils.FindComponent<Image>(transform, "bg");
            _light = transform.Find("light");
            // Hidden by default; only an existing, unfetched record turns it on.
            _light.gameObject.SetActive(false);

            IsPicked(false);
        }

        public void Init(WelfareData welfareData)
        {
            _num = welfareData.unit;
            // Adds a new listener on each call, so Init is expected to run once per grid.
            _pickUpd.onClick.AddListener(PickUp);

            _text.text = string.Format(Language.GetStr("ui_welfare_signin_addupdays"), _num.ToString());

            OnRefresh();
        }

        protected override void OnRefresh()
        {
            CondFetch condFetch = MainRole.Welfare.GetSignInAddUpDay(_num);
            // With no record, the text set in Init and the Awake defaults remain.
            if (condFetch != null)
            {
                if (condFetch.is_fetch)
                {
                    _text.text = Language.GetStr("ui_pray_open");
                    _bg.sprite = ResourceMgr.LoadSprite("Common/Button/anniu-2");
                    _light.gameObject.SetActive(false);
                }
                else
                {
                    _text.text = Language.GetStr("ui_pray_canOpen");
                    _bg.sprite = ResourceMgr.LoadSprite("Common/Button/anniu-1");
                    _light.gameObject.SetActive(true);
                }

                IsPicked(condFetch.is_fetch);
            }
        }

        private void PickUp()
        {
            // The check below reads local state straight after sending, so it reflects what
            // existed before any reply.
            MainRole.Welfare.SendDailyActSignInAddUpFetchNtf(_num);
            if (MainRole.Welfare.GetSignInAddUpDay(_num) != null)
             PromptBoxMgr.Open(Language.GetStr("ui_phase_pray_addUpPray_received"));
            else
            {
                PromptBoxMgr.Open(Language.GetStr("ui_phase_pray_addUpPray_insufficient"));

                var _widget = Widget<TreasureBoxTipWidget>.Create();
                // Places the tip panel 70 units to the right of this grid's x position, at a fixed
                // y of -70.
                _widget._bg.rectTransform().localPosition = new Vector3(transform.rectTransform().localPosition.x + 70f, -70, 0);
                // Rewards are read from the cumulative sign-in table using this grid's day count.
                WelfareData welfareData = WelfareDaily.GetWelfareData((int)ActivityType.ACT_ADDSIGN, _num);
                _widget.AddBoxItem(welfareData);
                _widget.SinkWidget(false);
            }
        }

        /// <summary>
        /// Exactly one of the two images is shown: pickup when true, nopick when false.
        /// </summary>
        private void IsPicked(bool pick)
        {
            _pickup.gameObject.SetActive(pick);
            _nopick.gameObject.SetActive(!pick);
        }
    }
    
}
