/*
 * Shows one bar per amulet wear slot of a role and records which slot was clicked. Awake walks
 * wear positions 0 to 26 and builds an AmuletBarWidget for each position that EquipBarHash accepts
 * as an amulet slot. Each bar's toggle joins the content node's ToggleGroup, and the bar is keyed
 * by position in _bars. On refresh, ShowAmuletBars keeps only the amulet-slot entries of the
 * role's equip bar and re-inits every bar, either with the equipped id or with zeros. A click
 * stores the bar's position in SelectWearPos.
 */
using System;
using System.Collections.Generic;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Culture.Equip;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Role
{
	public class AmuletPanelWidget : Widget<AmuletPanelWidget>
	{
		public ulong RoleId { get; set; }

		/// <summary>
		/// Appends the command ids this panel registers for to the caller's list.
		/// </summary>
		protected override void GetRegisterMsg(List<int> registerCmds)
		{
			registerCmds.AddRange(new List<int>
			{
				2514,
				2602,
				2606
			});
		}

		public override void Awake()
		{
			this._itemRoot = base.transform.Find("bg/ScrollView/Viewport/Content");
			this._tip = Utils.FindComponent<Text>(base.transform, "tip");
			// The group sits on the content node, so all bars created below share it.
			this._togGroup = this._itemRoot.GetComponent<ToggleGroup>();
			for (EquipWearPos equipWearPos = (EquipWearPos)0; (int)equipWearPos < 27; equipWearPos++)
			{
				int pos = (int)equipWearPos;
				if (EquipBarHash.IsValidAmuletPos(pos))
				{
					AmuletBarWidget amuletBarWidget = Widget<AmuletBarWidget>.Create("Culture/Equip/AmuletBarWidget");
					amuletBarWidget.OnGridClickEvent = new Action<ulong, int>(this.OnClickGrid);
					amuletBarWidget.Tog.group = this._togGroup;
					// Bars start empty, with equip id 0 and role id 0, until the first refresh.
					amuletBarWidget.Init(pos, 0UL, 0UL);
					Utils.SetParent(this._itemRoot, amuletBarWidget.transform);
					this._bars[pos] = amuletBarWidget;
				}
			}
		}

		private void ShowAmuletBars()
		{
			this._infos.Clear();
			// The indexer overwrites, so if two entries share a wear_pos the later one wins
			// instead of throwing.
			foreach (EquipGridInfo equipGridInfo in RoleHash.Get(this.RoleId, true).EquipBar.GetValues())
			{
				if (EquipBarHash.IsValidAmuletPos(equipGridInfo.wear_pos))
				{
					this._infos[equipGridInfo.wear_pos] = equipGridInfo;
				}
			}
			// The loop runs over bars, not over entries, so every bar is reset on each refresh and
			// an entry with no bar is ignored.
			foreach (int pos in this._bars.Keys)
			{
				if (this._infos.ContainsKey(pos))
				{
					this._bars[pos].Init(pos, this._infos[pos].equip_id, this.RoleId);
				}
				else
				{
					this._bars[pos].Init(pos, 0UL, 0UL);
				}
			}
		}

		protected override void OnRefresh()
		{
			this.ShowAmuletBars();
		}

		private void OnClickGrid(ulong uId, int nPos)
		{
			this.SelectWearPos = nPos;
		}

		private Text _tip;

		private Transform _itemRoot;

		private ToggleGroup _togGroup;

		/// <summary>
		/// -1 means no slot has been clicked yet.
		/// </summary>
		public int SelectWearPos = -1;

		private Dictionary<int, EquipGridInfo> _infos = new Dictionary<int, EquipGridInfo>();

		private Dictionary<int, AmuletBarWidget> _bars = new Dictionary<int, AmuletBarWidget>();
	}
}
