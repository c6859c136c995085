/*
 * Category cell for an equipment slot. It shows the tier and slot name, picks an icon from the
 * slot's enum name, shows Count, and sends clicks to OnClickEvent.
 */
using System;
using Lannono.Base;

using Lannono.UI.Base;
using Lannono.Proto.CS;
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Trade
{
    public class EquipGoodsTypeGridWidget : BaseGoodsTypeGridWidget<EquipGoodsTypeGridWidget>
    {
        public int Level;
        public Action<EquipGoodsTypeGridWidget> OnClickEvent { get; set; }

        protected override void OnClick()
        {
            if (OnClickEvent != null)
            {
                OnClickEvent(this);
            }
        }

        protected override void ShowGoodsTypeInfo()
        {
            _txtName.text = string.Format("{0}阶", Level) + Language.GetStr(Utils.GetWearPosName(Id));

            // The icon name is the lower-cased EquipWearPos name with left/right removed and a
            // trailing 1–3 trimmed, e.g. "RingLeft2" would give "ring".
            string iconName = ((EquipWearPos)Id).ToString().ToLower()
                .Replace("left", "").Replace("right", "").TrimEnd('1', '2', '3');
            _imgIcon.sprite = ResourceMgr.LoadSprite("Culture/Equip/EquipBar/" + iconName);
            _txtNum.text = Count.ToString();
            // If the slot has no sprite, the cell is hidden.
            if (_imgIcon.sprite == null)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
