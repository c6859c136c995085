/*
 * Lays out a role's non-amulet equipment slots and tracks the selected one. Awake adds a
 * ToggleGroup that cannot switch all toggles off. For each non-amulet wear position from 0 to 26,
 * it builds a child path "panel/<name>" from the enum name, with "EWP" removed and lower-cased.
 * Where that child exists, it places an EquipBarWidget there and stores it in _bars. On refresh,
 * ShowEquipBars copies the role's non-amulet entries into _infos and sets each bar's RoleId and
 * Id. Both are zeroed for empty slots, or for all slots when the role is not found.
 */
using System.Collections.Generic;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Role
{
	public class EquipPanelWidget : Widget<EquipPanelWidget>
	{
		public ulong RoleId { get; set; }

		protected override void GetRegisterMsg(List<int> registerCmds)
		{
			registerCmds.AddRange(new List<int>
			{
				2514,
				2602,
				2606,
				4016,
				2634
			});
		}

		public override void Awake()
		{
			this._togGroup = base.transform.gameObject.AddComponent<ToggleGroup>();
			this._togGroup.allowSwitchOff = false;
			for (EquipWearPos equipWearPos = (EquipWearPos)0; (int)equipWearPos < 27; equipWearPos++)
			{
				int pos = (int)equipWearPos;
				if (!EquipBarHash.IsValidAmuletPos(pos))
				{
					string text = ((EquipWearPos)pos).ToString().Replace("EWP", "").ToLower();
					Transform transform = base.transform.Find("panel/" + text) ?? base.transform.Find("panel/" + text);
					// A position with no matching child node gets no bar, so _bars may hold fewer
					// slots than the enum.
					if (!(transform == null))
					{
						EquipBarWidget equipBarWidget = Widget<EquipBarWidget>.Create("Culture/Item/BagGridWidget");
						equipBarWidget.WearPos = pos;
						equipBarWidget.Tog.group = this._togGroup;
						equipBarWidget.OnClickGrid = new System.Action<ulong>(this.OnClickGrid);
						Utils.SetParent(transform, equipBarWidget.transform);
						this._bars[pos] = equipBarWidget;
					}
				}
			}
		}

		public void SetRoleFont(Transform rawImage)
		{
			Utils.SetParent(base.transform, rawImage);
			// Moves the given transform under this panel at the fixed local offset (-131, 15).
			rawImage.localPosition = new Vector3(-131f, 15f, 0f);
		}

		private void ShowEquipBars()
		{
			this._infos.Clear();
			// If the role is missing, _infos stays empty and the loop below clears every bar.
			Lannono.Logic.Culture.Role role = RoleHash.Get(this.RoleId, false);
			if (role != null)
			{
				foreach (EquipGridInfo equipGridInfo in role.EquipBar.GetValues())
				{
					if (!EquipBarHash.IsValidAmuletPos(equipGridInfo.wear_pos))
					{
						// Dictionary.Add throws on a duplicate key, so two entries with the same
						// wear_pos raise an exception here.
						this._infos.Add(equipGridInfo.wear_pos, equipGridInfo);
					}
				}
			}
			foreach (int pos in this._bars.Keys)
			{
				if (this._infos.ContainsKey(pos))
				{
					this._bars[pos].RoleId = this.RoleId;
					this._bars[pos].Id = this._infos[pos].equip_id;
				}
				else
				{
					this._bars[pos].RoleId = 0UL;
					this._bars[pos].Id = 0UL;
				}
			}
		}

		/// <summary>
		/// Stores the id reported by the bar, narrowed to int, as the selected position.
		/// </summary>
		private void OnClickGrid(ulong id)
		{
			this.SelectWearPos = (int)id;
		}

		protected override void OnRefresh()
		{
			this.ShowEquipBars();
		}

		private ToggleGroup _togGroup;

		public int SelectWearPos;

		private Dictionary<int, EquipGridInfo> _infos = new Dictionary<int, EquipGridInfo>();

		private Dictionary<int, EquipBarWidget> _bars = new Dictionary<int, EquipBarWidget>();
	}
}
