/*
 * Shows one amulet slot of a role. Init stores the position, item id and role id, looks the item
 * up among that role's equips, and loads the slot sprite from the item's icon, or the gray sprite
 * if the lookup fails. When the toggle turns on, the id and position go to OnGridClickEvent and
 * then the item tips open.
 */
using System;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic.Culture;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Equip
{
    public class AmuletBarWidget : Widget<AmuletBarWidget>
    {
        private ulong _roleId { get; set; }
        private Image _icon;
        private Image _focus;
        public Toggle Tog;
        private ulong _id = 0;
        private int _pos = 0;
        public Action<ulong,int> OnGridClickEvent { get; set; }

        public override void Awake()
        {
            _icon = Utils.FindComponent<Image>(transform, "icon");
            _focus = Utils.FindComponent<Image>(transform, "focus");
            Tog = transform.GetComponent<Toggle>();
        }

        public override void Start()
        {
            base.Start();
			// Only the change to on is handled, so turning the toggle off fires neither the
			// callback nor the tips.
			Tog.onValueChanged.AddListener(isOn =>
			{
				if (isOn) OnClickGrid();
			});
		}


        public void Init(int pos = 0,ulong id = 0,ulong roleId = 0)
        {
            _id = id;
            _roleId = roleId;
            _pos = pos;
            Logic.Culture.Equip info = GetFullInfo();
            string icon = "Culture/Equip/Amuletbar/amuletbar_";
            // Example: an equip whose data icon is "x" loads
            // "Culture/Equip/Amuletbar/amuletbar_x"; an empty slot or unknown id loads
            // "amuletbar_gray".
            icon += info != null ? info.GetEquipData().icon:"gray";
            _icon.sprite = ResourceMgr.LoadSprite(icon);
        }

        #region ClickEvent

        private void OnClickGrid()
        {
            OnGridClickEvent?.Invoke(_id, _pos);
            ShowTips();
        }

        #endregion

        /// <summary>
        /// Returns null when no role has _roleId or that role's Equips has no entry for _id; Init
        /// then shows the gray icon.
        /// </summary>
        private Logic.Culture.Equip GetFullInfo()
        {
            Logic.Culture.Role role = RoleHash.Get(_roleId, false);
            if (role != null)
            {
                var info = role.Equips.Get(_id, false);
                if (info != null)
                {
                    return info;
                }
            }

            return null;
        }

        private void ShowTips()
        {
            // The main role's tips open from the id alone, while another role's item is passed as
            // its full equip record.
            if (Helper.MainRole.Id == _roleId)
            {
                UI.Culture.Item.BagTips.Open(_id);
            }
            else
            {
                UI.Culture.Item.BagTips.Open(GetFullInfo(), false, false, true, 0);
            }
        }
    }
}
