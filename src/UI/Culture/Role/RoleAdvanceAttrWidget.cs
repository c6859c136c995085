/*
 * Fills a role's advanced attribute page in a fixed order through the inherited CreateAttrGrid.
 * Four base attributes go under the "duanluo_1" node. General, physical and magic sections then go
 * into the scroll content, each opened by a header line cloned from a hidden template. Six bool
 * fields record whether each section's two separator calls have run, so calling ShowAttrs again
 * creates no more header lines. The second call of each pair passes an empty name, and
 * CreateEmptyLineGrid makes nothing for an empty name, so only three header lines are ever
 * created.
 */
using System.Collections.Generic;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Role
{
	public class RoleAdvanceAttrWidget : RoleAttrWidget<RoleAdvanceAttrWidget>
	{
		private Transform _rootContent;

		private Transform _rootLine;

		private Transform _baseAtrr;

		/// <summary>
		/// Each section has two flags, one for its titled header and one for its empty-name call;
		/// each flag turns true after its first call.
		/// </summary>
		private bool _generalGrid1;

		private bool _generalGrid2;

		private bool _physicalGrid1;

		private bool _physicalGrid2;

		private bool _magicGrid1;

		private bool _magicGrid2;

		public override void Awake()
		{
			this._baseAtrr = base.transform.Find("duanluo_1");
			this._rootContent = base.transform.Find("ScrollView/Viewport/Content");
			this._rootLine = base.transform.Find("ScrollView/Viewport/TitleAndLine");
			// TitleAndLine is only a template: it stays hidden and is cloned for each header.
			this._rootLine.gameObject.SetActive(false);
		}

		/// <summary>
		/// A non-empty name clones the template, writes the name into its "Text" child, appends the
		/// clone to the content and activates it. An empty name creates nothing. The method returns
		/// true in both cases, so the flag it sets always becomes true.
		/// </summary>
		private bool CreateEmptyLineGrid(string name = "")
		{
			if (!string.IsNullOrEmpty(name))
			{
				// The clone copies the template's inactive state, which is why it is activated
				// after being parented.
				GameObject gameObject = Instantiate(this._rootLine.gameObject) as GameObject;
				Utils.FindComponent<Text>(gameObject.transform, "Text").text = name;
				Utils.SetParent(this._rootContent, gameObject.transform);
				gameObject.gameObject.SetActive(true);
			}
			return true;
		}

		protected override void ShowAttrs()
		{
			// Base attributes go under their own node, not the scroll content.
			this.CreateAttrGrid(AttrType.AT_MaxHp, this._baseAtrr);
			this.CreateAttrGrid(AttrType.AT_MaxMp, this._baseAtrr);
			this.CreateAttrGrid(AttrType.AT_MaxRage, this._baseAtrr);
			this.CreateAttrGrid(AttrType.AT_MoveSpeed, this._baseAtrr);
			// These checks keep repeated ShowAttrs calls from cloning the header again.
			if (!this._generalGrid1)
			{
				this._generalGrid1 = this.CreateEmptyLineGrid(Language.GetStr("ui_attr_general"));
			}
			if (!this._generalGrid2)
			{
				this._generalGrid2 = this.CreateEmptyLineGrid("");
			}
			// General section: fury percentages and their reductions, then physical and magic
			// damage reduction.
			this.CreateAttrGrid(AttrType.AT_PhysicFuryPer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_MagicFuryPer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_ReducePhysicFuryPer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_ReduceMagicFuryPer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_ReducePhysicDamagePercent, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_ReduceMagicDamagePercent, this._rootContent);
			if (!this._physicalGrid1)
			{
				this._physicalGrid1 = this.CreateEmptyLineGrid(Language.GetStr("ui_attr_physical"));
			}
			if (!this._physicalGrid2)
			{
				this._physicalGrid2 = this.CreateEmptyLineGrid("");
			}
			// Physical section: attack, crit, penetration, life and mana per hit, and ignore
			// rates, in display order.
			this.CreateAttrGrid(AttrType.AT_PhysicAttackPower, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_PhysicAttackPowerPer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_PhysicAttackMinPower, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_PhysicCrit, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_PhysicCritPer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_PhysicCritPowerPer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_ReduceCritPower, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_ReduceCritPowerPer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_ReduceHitRate, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_ReduceDodgePer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_ReduceParryPersent, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_ReducePhysicResistance, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_PhysicPenetration, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_PhysicPenetrationPer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_PhysicLifePer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_PhysicManaPer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_IgnorePhysicHitPer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_IgnorePhysicDodgePer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_IgnorePhysicParryPer, this._rootContent);
			this.CreateAttrGrid((AttrType)55, this._rootContent);
			if (!this._magicGrid1)
			{
				this._magicGrid1 = this.CreateEmptyLineGrid(Language.GetStr("ui_attr_magic"));
			}
			if (!this._magicGrid2)
			{
				this._magicGrid2 = this.CreateEmptyLineGrid("");
			}
			// Magic section mirrors the physical list attribute by attribute.
			this.CreateAttrGrid(AttrType.AT_MagicAttackPower, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_MagicAttackPowerPer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_MagicAttackMinPower, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_MagicCrit, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_MagicCritPer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_MagicCritPowerPer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_ReduceMagicCritPower, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_ReduceMagicCritPowerPer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_ReduceMagicHitRate, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_ReduceMagicDodgePer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_ReduceMagicParryPersent, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_ReduceMagicResistance, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_MagicPenetration, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_MagicPenetrationPer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_MagicLifePer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_MagicManaPer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_IgnoreMagicHitPer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_IgnoreMagicDodgePer, this._rootContent);
			this.CreateAttrGrid(AttrType.AT_IgnoreMagicParryPer, this._rootContent);
			this.CreateAttrGrid((AttrType)56, this._rootContent);
		}

		private Dictionary<AttrType, AttrGridWidget> AttrGrids = new Dictionary<AttrType, AttrGridWidget>();
	}
}
