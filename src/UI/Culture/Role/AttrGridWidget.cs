using Lannono.Proto.CS;
using Lannono.UI.Base;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Role
{
	// Token: 0x02000072 RID: 114
	public class AttrGridWidget : Widget<AttrGridWidget>
	{
		// Token: 0x0600038D RID: 909 RVA: 0x00014681 File Offset: 0x00012881
		public override void Awake()
		{
			this._attrName = Utils.FindComponent<Text>(base.transform, "txtName");
			this._attrVal = Utils.FindComponent<Text>(base.transform, "txtValue");
		}

		// Token: 0x0600038E RID: 910 RVA: 0x000146B0 File Offset: 0x000128B0
		public void Init(int nAttrId, int nAttrValue)
		{
			// The enum name decides the format: names ending in Rate or Per are stored in
			// hundredths of a percent, e.g. 1234 shows as 12.34%.
			string text = ((AttrType)nAttrId).ToString();
			if (text.EndsWith("Rate") || text.EndsWith("Per"))
			{
				// N2 uses the current culture's separators, so 123456 shows as 1,234.56%.
				this._attrVal.text = string.Format("{0:N2}%", (float)nAttrValue / 100f);
			}
			else
			{
				this._attrVal.text = nAttrValue.ToString();
			}
			this._attrName.text = Utils.GetShortAttrStr(nAttrId);
		}

		// Token: 0x04000273 RID: 627
		private Text _attrName;

		// Token: 0x04000274 RID: 628
		private Text _attrVal;
	}
}
