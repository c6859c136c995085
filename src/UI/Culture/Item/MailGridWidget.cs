/*
 * Grid cell for a mail attachment. It shows a count label and uses an Equip set from outside as
 * its item info when one is given. It shows strength level as "+N" and opens item tips when
 * clicked or toggled.
 */
using Lannono.DataMgr;
using Lannono.Logic.Culture;

namespace Lannono.UI.Culture.Item
{
    public class MailGridWidget : BaseBagGridWidget<MailGridWidget>, IGrid
    {
        private int _count;

        public int Count
        {
            get { return _count; }
            set
            {
                _count = value;
                _txtCount.text = _count.ToString();
                // The label is hidden for counts of 0 or less, and SetActive runs only when
                // visibility actually changes.
                if ((Count > 0) != _txtCount.gameObject.activeSelf)
                    _txtCount.gameObject.SetActive(Count > 0);
            }
        }

        public Logic.Culture.Equip Equip { get; set; }

        protected override void SetFullInfo()
        {
            if (Equip == null)
            {
                base.SetFullInfo();
                return;
            }
            _full = Equip;
        }

        protected override void OnClick()
        {
            base.OnClick();
            ShowTips();
        }

        protected override void SetLevel()
        {
            var spec = _full?.EquipSpecInfo;
            _level.text = spec != null && spec.strength_level > 0 ? "+" + spec.strength_level : string.Empty;
        }

        /// <summary>
        /// Empty, so the count label is set only through Count.
        /// </summary>
        protected override void SetCount()
        {
        }

        /// <summary>
        /// The toggle value is ignored; any change acts as a click.
        /// </summary>
        protected override void OnTogChanged(bool bOn)
        {


            OnClick();

        }

        protected override void ShowTips()
        {
            BagTips.Open(GetFullInfo(), false, true, true, 0ul);
        }
    }
}
