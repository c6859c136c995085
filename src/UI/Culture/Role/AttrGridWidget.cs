/*
 * Shows one attribute as a short name and a formatted value.
 */
using Lannono.Proto.CS;
using Lannono.UI.Base;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Role
{
	public class AttrGridWidget : Widget<AttrGridWidget>
	{
		public override void Awake()
		{
			this._attrName = Utils.FindComponent<Text>(base.transform, "txtName");
			this._attrVal = Utils.FindComponent<Text>(base.transform, "txtValue");
		}

		/// <summary>
		/// Attributes whose AttrType name ends in "Rate" or "Per" are stored times 100. For
		/// example, 1234 shows as "12.34%". Any other attribute shows its raw integer.
		/// </summary>
		public void Init(int nAttrId, int nAttrValue)
		{
			string text = ((AttrType)nAttrId).ToString();
			if (text.EndsWith("Rate") || text.EndsWith("Per"))
			{
				this._attrVal.text = string.Format("{0:N2}%", (float)nAttrValue / 100f);
			}
			else
			{
				this._attrVal.text = nAttrValue.ToString();
			}
			this._attrName.text = Utils.GetShortAttrStr(nAttrId);
		}

		private Text _attrName;

		private Text _attrVal;
	}
}
