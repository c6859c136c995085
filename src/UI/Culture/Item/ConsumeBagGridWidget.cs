/*
 * Shows a material to consume as "owned/needed" and turns the text red when the player owns too
 * few. Clicking a short item opens its acquisition sources, and any other click opens BagTips for
 * the Id. An optional check box, enabled through IsCheckBox, reports its state through
 * OnCheckClickEvent. Start reads IsCheckBox and IsSelect, so they must be set before Start runs.
 */
using System;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Item
{
    public class ConsumeBagGridWidget : BaseBagGridWidget<ConsumeBagGridWidget>, IGrid
    {
        public bool IsCheckBox { get; set; }
        public int NeedCount { get; set; }
        public int OwnedCount { get; set; }
        public bool IsSelect { get; set; }

        public Action<bool> OnCheckClickEvent { get; set; }

        public override void Start()
        {
            base.Start();
            SetCount();

            if (IsCheckBox)
            {
                // The listener is attached before isOn is synced, so a change from IsSelect fires
                // OnCheckChanged and the callback at once.
                _check.onValueChanged.AddListener(OnCheckChanged);
                if (!_check.gameObject.activeSelf)
                    _check.gameObject.SetActive(true);
                if (IsSelect != _check.isOn)
                    _check.isOn = IsSelect;
            }
        }

        /// <summary>
        /// Overrides the base hook with nothing, so this slot does none of its press-and-hold
        /// setup.
        /// </summary>
        protected override void AddPointHold()
        {
            
        }

        protected override void SetTog()
        {
            Tog.interactable = Id != 0;
            if (_bgFocus.gameObject.activeSelf)
                _bgFocus.gameObject.SetActive(false);
        }



        protected override void SetCount()
        {
            if (Id != 0 && NeedCount != 0)
            {
                var numStr = OwnedCount + "/" + NeedCount;
                // Long pairs are capped at 999+: owned 12345 and needed 2000 give "12345/2000" (10
                // characters), shown as "999+/2000"; owned 50 and needed 1200 stay "50/1200".
                if (numStr.Length > 8)
                {
                    numStr = (OwnedCount > 999 ? "999+" : OwnedCount.ToString()) + "/" +
                            (NeedCount > 999 ? "999+" : NeedCount.ToString());
                }

                _txtCount.text = numStr;
                if (NeedCount > OwnedCount)
                    _txtCount.color = Color.red;

                if (!_txtCount.gameObject.activeSelf)
                    _txtCount.gameObject.SetActive(true);
            }
            else
            {
                // Only the text is cleared; the count object's active state stays as it was.
                _txtCount.text = string.Empty;
            }
        }

        protected override void OnTogChanged(bool bOn)
        {
            OnClick();
        }

        protected override void OnClick()
        {
            // When short and the item's data is loaded, it shows the gains for that data id and
            // returns; otherwise it falls through to the item tips.
            if (NeedCount > OwnedCount)
            {
                // 展示购买
                if (_full?.ItemInfo != null)
                {
                    Utils.ShowGains(_full.ItemInfo.data_id);
                    return;
                }
            }

            BagTips.Open(Id, false, true, true);
        }

        private void OnCheckChanged(bool bOn)
        {
            if (OnCheckClickEvent != null)
                OnCheckClickEvent(_check.isOn);
        }
    }
}
