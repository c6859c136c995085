/*
 * Shows one reward in a bag-grid slot, from an item id, count and bind flag that the caller sets
 * or that CreateAwardItemGrid derives from a type/param/val triple. Start runs a refresh, and the
 * base class's overridden hooks set the toggle, bind mark and count text. Large counts are
 * shortened with localized hundred-million and ten-thousand units. Selecting the slot calls
 * OnClickEvent when one is set, and otherwise opens BagTips with the slot's full info.
 */
using System;
using Lannono.Logic.Culture;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Item
{
    public class AwardItemGrid : BaseBagGridWidget<AwardItemGrid>, IGrid
    {
        public Action<AwardItemGrid> OnClickEvent { get; set; }
        public int Count { get; set; }

        public bool IsBind { get; set; }

        /// <summary>
        /// Fixed ids that stand in for currency rewards as the slot Id; CreateAwardItemGrid assigns
        /// ExpID and GuildMoneyID.
        /// </summary>
        public const int ExpID = 99;
        public const int Point = 1;
        public const int BindPoint = 2;
        public const int GoldID = 3;
        public const int BindGoldID = 4;

        public const int GuildMoneyID = 12;

        /// <summary>
        /// Starts true; the ShowGridEffect override hands this value to the base class.
        /// </summary>
        private bool _showGridEffect = true;

        public bool ShowAwardGridEffect
        {
            get
            {
                return _showGridEffect;
            }
            set
            {
                _showGridEffect = value;
            }
        }

        protected override bool ShowGridEffect()
        {
            return _showGridEffect;
        }

        public void SetMask(bool bMask)
        {
            // Comparing with activeSelf first skips redundant SetActive calls, as the other
            // setters here also do.
            if (bMask != _bgMask.gameObject.activeSelf)
                _bgMask.gameObject.SetActive(bMask);
        }

        
        public override void Start()
        {
            base.Start();
            OnRefresh();
        }

        protected override void SetTog()
        {
            // A slot whose Id is 0 cannot be toggled, and its focus background is hidden.
            Tog.interactable = Id != 0;
            if (_bgFocus.gameObject.activeSelf)
                _bgFocus.gameObject.SetActive(false);
        }

        protected override void SetBind()
        {
            if (IsBind != _bind.gameObject.activeSelf)
                _bind.gameObject.SetActive(IsBind);
        }

        protected override void SetCount()
        {
            // Thresholds are strict: 250,000,000 gives yi 2.5, shown as "2.5" plus the yi unit;
            // exactly 100,000,000 gives yi 1, so it falls through to wan 10000. 123,456 shows
            // "12.3" plus the wan unit, and 9,999 (wan 0.9999) shows "9999".
            var yi = Count / 100000000f;
            if (yi > 1)
            {
                _txtCount.text = yi.ToString("0.#") + DataMgr.Wrapper.Language.GetStr("ui_unit_yi");
            }
            else
            {
                var wan = Count / 10000f;
                _txtCount.text = wan < 1 ? Count.ToString() :
                    wan.ToString("0.#") + DataMgr.Wrapper.Language.GetStr("ui_unit_wan");
            }

            // The count text is hidden when Count is 0 or negative.
            if ((Count > 0) != _txtCount.gameObject.activeSelf)
                _txtCount.gameObject.SetActive((Count > 0));
        }

        /// <summary>
        /// Any toggle change, on or off, is handled as a click.
        /// </summary>
        protected override void OnTogChanged(bool bOn)
        {
            OnClick();
        }

        protected override void OnClick()
        {
            if (OnClickEvent != null)
                OnClickEvent(this);
            else
                ShowTips();
        }

        protected override void ShowTips()
        {
            // 展示装备&道具tips
            BagTips.Open(GetFullInfo(), false, true, true, 0);
        }
        /// <summary>
        /// Builds a reward slot from a type/param/val triple: experience and guild currency map to
        /// fixed ids, money and item (GTCurhpPer, GTCurmpPer) use param as the id, and every other type
        /// leaves the id at 0.
        /// </summary>
        public static AwardItemGrid CreateAwardItemGrid(TypeParamVal tpv, string path = "Culture/Item/BagGridWidget")
        {
            var uiGrid = Create(path);
            // Types not listed in the switch leave id at 0, which SetTog treats as a
            // non-interactable slot.
            ulong id = 0;
            switch ((GenralType)tpv.type)
            {
                case GenralType.GTExp: { id = ExpID; } break;
                case GenralType.GTCurhpPer:
                case GenralType.GTCurmpPer: { id = (ulong)tpv.param; } break;
                case GenralType.GTGuildCurrency: { id = GuildMoneyID; } break;
            }
            uiGrid.Id = id;
            // Count takes tpv.val unchanged, for fixed-id currencies as well.
            uiGrid.Count = tpv.val;
            return uiGrid;
        }
        
    }
}
