/*
 * One box of the cumulative prayer rewards. Init fixes the box's unit count, wires the click and
 * loads its open and closed icons. OnRefresh, which also runs on every UIWelfareRefresh event,
 * restyles the box from the fetch record for that count. Clicking sends a fetch request and then
 * either reports the reward as received or shows a tip listing the box's contents.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.View.Base;
using UnityEngine;
using UnityEngine.UI;
using Utils = Lannono.UI.Base.Utils;


namespace Lannono.UI.Welfare
{
    public class PrayAddUpCumulativeGridWidget : Widget<PrayAddUpCumulativeGridWidget>
    {
        Text _text;
        Button _pickUpd;
        Image _bg;
        Image _pickup;
        Image _nopick;
        int _num;
        Transform _light;

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>
            {
                (int)EvtType.PhaseActPrayFetchRes,
                (int)EvtType.PhaseSevenGiftFetchRes
            });
        }

        public override void Awake()
        {
            _text = Utils.FindComponent<Text>(transform, "btn/bg/text");
            _bg = Utils.FindComponent<Image>(transform, "btn/bg");
            _pickup = Utils.FindComponent<Image>(transform, "btn/pickup");
            _nopick = Utils.FindComponent<Image>(transform, "btn/nopick");
            _pickUpd = Utils.FindComponent<Button>(transform, "btn");
            _light = transform.Find("light");
            // Starts with the highlight off and the closed icon shown until a fetch record is
            // found.
            _light.gameObject.SetActive(false);

            IsPicked(false);

            EvtDispatcher.Register(GameEvent.UIWelfareRefresh, WidgetRrfresh);

        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            EvtDispatcher.Remove(GameEvent.UIWelfareRefresh, WidgetRrfresh);
        }

        void WidgetRrfresh(object obj)
        {
            OnRefresh();
        }

        public void Init(WelfareData welfareData)
        {
            _num = welfareData.unit;
            // Init should run once per instance, since each call adds another click listener.
            _pickUpd.onClick.AddListener(PickUp);
            _text.text = _num.ToString();
            // Icon names come from language entries keyed by the count: count 10 reads
            // ui_pray_box_open_10 and prepends Culture/item/icon/ to the result.
            _pickup.sprite = ResourceMgr.LoadSprite("Culture/item/icon/" + DataMgr.Wrapper.Language.GetStr("ui_pray_box_open_" + _num.ToString()));
            _nopick.sprite = ResourceMgr.LoadSprite("Culture/item/icon/" + DataMgr.Wrapper.Language.GetStr("ui_pray_box_close_" + _num.ToString()));

            OnRefresh();
        }

        protected override void OnRefresh()
        {
            // With no record, the box keeps showing its count and closed icon. A record not yet
            // fetched lights the box as openable, and a fetched one shows it as opened.
            CondFetch addUpCount = Helper.MainRole.OpenSuitActivity.GetPrayAddUpCount(_num);
            if (addUpCount != null)
            {
                if (addUpCount.is_fetch)
                {
                    _text.text = DataMgr.Wrapper.Language.GetStr("ui_pray_open");
                    _bg.sprite = ResourceMgr.LoadSprite("Common/Button/anniu-2");
                    _light.gameObject.SetActive(false);
                }
                else
                {
                    _text.text = DataMgr.Wrapper.Language.GetStr("ui_pray_canOpen");
                    _bg.sprite = ResourceMgr.LoadSprite("Common/Button/anniu-1");
                    _light.gameObject.SetActive(true);

                }
                IsPicked(addUpCount.is_fetch);
            }
        }

        void PickUp()
        {
            Helper.MainRole.OpenSuitActivity.SendPhaseActPrayFetchNtf(_num);
            // Checks the locally held record right after sending, without waiting for a response;
            // any record counts as received.
            if (Helper.MainRole.OpenSuitActivity.GetPrayAddUpCount(_num) != null)
            {
                PromptBoxMgr.Open(DataMgr.Wrapper.Language.GetStr("ui_phase_pray_addUpPray_received"), 1);
            }
            else
            {
                PromptBoxMgr.Open(DataMgr.Wrapper.Language.GetStr("ui_phase_pray_addUpPray_insufficient"), 1);
                TreasureBoxTipWidget widget = TreasureBoxTipWidget.Create("");
                // Places the tip 125 units to the right of this box at y -140, so a box at x 300
                // puts it at x 425.
                widget._bg.rectTransform().localPosition = new Vector3(transform.rectTransform().localPosition.x + 125, -140f, 0);
                // The tip's contents come from welfare phase group 1 for this count.
                WelfareData welfareData = DataMgr.Wrapper.WelfarePhase.GetWelfareData(1, _num);
                widget.AddBoxItem(welfareData);

                widget.SinkWidget(false);
            }
        }
        void IsPicked(bool pick)
        {
            _pickup.gameObject.SetActive(pick);
            _nopick.gameObject.SetActive(!pick);
        }
    }
}
