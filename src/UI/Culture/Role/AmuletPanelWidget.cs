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
	// Token: 0x0200006F RID: 111
	public class AmuletPanelWidget : Widget<AmuletPanelWidget>
	{
		// Token: 0x1700012C RID: 300
		// (get) Token: 0x06000378 RID: 888 RVA: 0x000140B7 File Offset: 0x000122B7
		// (set) Token: 0x06000379 RID: 889 RVA: 0x000140BF File Offset: 0x000122BF
		public ulong RoleId { get; set; }

		// Token: 0x0600037A RID: 890 RVA: 0x000140C8 File Offset: 0x000122C8
		protected override void GetRegisterMsg(List<int> registerCmds)
		{
			// Refreshes on these message ids, the same first three that EquipPanelWidget listens
			// for.
			registerCmds.AddRange(new List<int>
			{
				2514,
				2602,
				2606
			});
		}

		// Token: 0x0600037B RID: 891 RVA: 0x00014108 File Offset: 0x00012308
		public override void Awake()
		{
			this._itemRoot = base.transform.Find("bg/ScrollView/Viewport/Content");
			this._tip = Utils.FindComponent<Text>(base.transform, "tip");
			this._togGroup = this._itemRoot.GetComponent<ToggleGroup>();
			// Makes one bar for each amulet wear position below 27, keyed by position;
			// EquipPanelWidget takes the rest.
			for (EquipWearPos equipWearPos = (EquipWearPos)0; (int)equipWearPos < 27; equipWearPos++)
			{
				int num = (int)equipWearPos;
				if (EquipBarHash.IsValidAmuletPos(num))
				{
					AmuletBarWidget amuletBarWidget = Widget<AmuletBarWidget>.Create("Culture/Equip/AmuletBarWidget");
					amuletBarWidget.OnGridClickEvent = new Action<ulong, int>(this.OnClickGrid);
					amuletBarWidget.Tog.group = this._togGroup;
					// Starts each bar empty until OnRefresh fills it from the role's equipment.
					amuletBarWidget.Init(num, 0UL, 0UL);
					Utils.SetParent(this._itemRoot, amuletBarWidget.transform);
					this._bars[num] = amuletBarWidget;
				}
			}
		}

		// Token: 0x0600037C RID: 892 RVA: 0x000141BC File Offset: 0x000123BC
		private void ShowAmuletBars()
		{
			this._infos.Clear();
			// The role is fetched with true here, unlike EquipPanelWidget, which passes false and
			// handles a null role.
			foreach (EquipGridInfo equipGridInfo in RoleHash.Get(this.RoleId, true).EquipBar.GetValues())
			{
				if (EquipBarHash.IsValidAmuletPos(equipGridInfo.wear_pos))
				{
					// Indexer assignment, so a duplicate position keeps the last entry instead of
					// throwing.
					this._infos[equipGridInfo.wear_pos] = equipGridInfo;
				}
			}
			foreach (int num in this._bars.Keys)
			{
				if (this._infos.ContainsKey(num))
				{
					this._bars[num].Init(num, this._infos[num].equip_id, this.RoleId);
				}
				else
				{
					// A position with nothing worn is reset, so a bar never keeps a previous item.
					this._bars[num].Init(num, 0UL, 0UL);
				}
			}
		}

		// Token: 0x0600037D RID: 893 RVA: 0x000142C9 File Offset: 0x000124C9
		protected override void OnRefresh()
		{
			this.ShowAmuletBars();
		}

		// Token: 0x0600037E RID: 894 RVA: 0x000142D1 File Offset: 0x000124D1
		private void OnClickGrid(ulong uId, int nPos)
		{
			// The grid reports its wear position; -1 means no selection yet.
			this.SelectWearPos = nPos;
		}

		// Token: 0x0400026A RID: 618
		private Text _tip;

		// Token: 0x0400026B RID: 619
		private Transform _itemRoot;

		// Token: 0x0400026C RID: 620
		private ToggleGroup _togGroup;

		// Token: 0x0400026D RID: 621
		public int SelectWearPos = -1;

		// Token: 0x0400026F RID: 623
		private Dictionary<int, EquipGridInfo> _infos = new Dictionary<int, EquipGridInfo>();

		// Token: 0x04000270 RID: 624
		private Dictionary<int, AmuletBarWidget> _bars = new Dictionary<int, AmuletBarWidget>();
	}
}
