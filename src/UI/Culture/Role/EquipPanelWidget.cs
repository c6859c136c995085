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
	// Token: 0x02000075 RID: 117
	public class EquipPanelWidget : Widget<EquipPanelWidget>
	{
		// Token: 0x17000135 RID: 309
		// (get) Token: 0x0600039E RID: 926 RVA: 0x00014A16 File Offset: 0x00012C16
		// (set) Token: 0x0600039F RID: 927 RVA: 0x00014A1E File Offset: 0x00012C1E
		public ulong RoleId { get; set; }

		// Token: 0x060003A0 RID: 928 RVA: 0x00014A28 File Offset: 0x00012C28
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

		// Token: 0x060003A1 RID: 929 RVA: 0x00014A70 File Offset: 0x00012C70
		public override void Awake()
		{
			// allowSwitchOff false keeps exactly one equip slot toggled once any is chosen.
			this._togGroup = base.transform.gameObject.AddComponent<ToggleGroup>();
			this._togGroup.allowSwitchOff = false;
			// Makes bars for the non-amulet positions only; the amulet positions belong to
			// AmuletPanelWidget.
			for (EquipWearPos equipWearPos = (EquipWearPos)0; (int)equipWearPos < 27; equipWearPos++)
			{
				int num = (int)equipWearPos;
				if (!EquipBarHash.IsValidAmuletPos(num))
				{
					// The child transform is named after the enum with its EWP prefix removed and
					// lowercased, so renaming either side breaks the link.
					string text = ((EquipWearPos)num).ToString().Replace("EWP", "").ToLower();
					Transform transform = base.transform.Find("panel/" + text) ?? base.transform.Find("panel/" + text);
					// A position with no matching child under panel gets no bar and is ignored.
					if (!(transform == null))
					{
						EquipBarWidget equipBarWidget = Widget<EquipBarWidget>.Create("Culture/Item/BagGridWidget");
						equipBarWidget.WearPos = num;
						equipBarWidget.Tog.group = this._togGroup;
						equipBarWidget.OnClickGrid = new System.Action<ulong>(this.OnClickGrid);
						Utils.SetParent(transform, equipBarWidget.transform);
						this._bars[num] = equipBarWidget;
					}
				}
			}
		}

		// Token: 0x060003A2 RID: 930 RVA: 0x00014B40 File Offset: 0x00012D40
		public void SetRoleFont(Transform rawImage)
		{
			Utils.SetParent(base.transform, rawImage);
			// Places the role preview at a fixed offset inside this panel.
			rawImage.localPosition = new Vector3(-131f, 15f, 0f);
		}

		// Token: 0x060003A3 RID: 931 RVA: 0x00014B68 File Offset: 0x00012D68
		private void ShowEquipBars()
		{
			this._infos.Clear();
			Lannono.Logic.Culture.Role role = RoleHash.Get(this.RoleId, false);
			// A role that is not loaded leaves _infos empty, so every bar is cleared.
			if (role != null)
			{
				foreach (EquipGridInfo equipGridInfo in role.EquipBar.GetValues())
				{
					if (!EquipBarHash.IsValidAmuletPos(equipGridInfo.wear_pos))
					{
						// Add throws if two entries share a wear position, unlike
						// AmuletPanelWidget, which overwrites.
						this._infos.Add(equipGridInfo.wear_pos, equipGridInfo);
					}
				}
			}
			foreach (int num in this._bars.Keys)
			{
				if (this._infos.ContainsKey(num))
				{
					this._bars[num].RoleId = this.RoleId;
					this._bars[num].Id = this._infos[num].equip_id;
				}
				else
				{
					// Empty slots get both ids zeroed, so no stale item stays shown.
					this._bars[num].RoleId = 0UL;
					this._bars[num].Id = 0UL;
				}
			}
		}

		// Token: 0x060003A4 RID: 932 RVA: 0x00014C7E File Offset: 0x00012E7E
		private void OnClickGrid(ulong id)
		{
			// The value is cast straight to the selected position, so the grid must report its
			// wear position here.
			this.SelectWearPos = (int)id;
		}

		// Token: 0x060003A5 RID: 933 RVA: 0x00014C87 File Offset: 0x00012E87
		protected override void OnRefresh()
		{
			this.ShowEquipBars();
		}

		// Token: 0x0400027D RID: 637
		private ToggleGroup _togGroup;

		// Token: 0x0400027F RID: 639
		public int SelectWearPos;

		// Token: 0x04000280 RID: 640
		private Dictionary<int, EquipGridInfo> _infos = new Dictionary<int, EquipGridInfo>();

		// Token: 0x04000281 RID: 641
		private Dictionary<int, EquipBarWidget> _bars = new Dictionary<int, EquipBarWidget>();
	}
}
