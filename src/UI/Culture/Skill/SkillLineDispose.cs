using System;
using Lannono.Base;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Skill
{
	// Token: 0x02000066 RID: 102
	public class SkillLineDispose
	{
		// Token: 0x170000AE RID: 174
		public int Space { get; set; }

		// Token: 0x170000AF RID: 175
		public int GridWidth { get; set; }

		// Token: 0x170000B0 RID: 176
		public int GridHeight { get; set; }

		// Token: 0x170000B1 RID: 177
		public bool IsOpen { get; set; }

		// Token: 0x060002F4 RID: 756 RVA: 0x00011814 File Offset: 0x0000FA14
		public void Init(GameObject curSkillLine)
		{
			// Caches the sizes set in the prefab so the resize methods can stretch the line from
			// its base dimensions.
			this._bgBack = Utils.FindComponent<Image>(curSkillLine.transform, "Background");
			this._bgFore = Utils.FindComponent<Image>(curSkillLine.transform, "Foreground");
			this._height = (int)this._bgBack.rectTransform.rect.height;
			this._widthBack = (int)this._bgBack.rectTransform.rect.width;
			this._widthFore = (int)this._bgFore.rectTransform.rect.width;
		}

		// Token: 0x060002F5 RID: 757 RVA: 0x000118B4 File Offset: 0x0000FAB4
		public void VerticalLineResetSize(GameObject curLine)
		{
			this._bgFore.gameObject.SetActive(this.IsOpen);
			// A span of one cell or less keeps the prefab length and position.
			if (this.Space > 1)
			{
				// The length covers Space segments plus the gaps between them, e.g. height 20,
				// Space 3, GridWidth 50 gives 60 + 100 = 160.
				int num = this._height * this.Space + (this.Space - 1) * this.GridWidth;
				this._bgBack.rectTransform.sizeDelta = new Vector2((float)this._widthBack, (float)num);
				this._bgFore.rectTransform.sizeDelta = new Vector2((float)this._widthFore, (float)num);
				// Moves the line down by half the added length so it grows downward from its
				// start, e.g. -(160 - 20) / 2 = -70.
				int num2 = -(num - this._height) / 2;
				curLine.transform.localPosition = new Vector3(curLine.transform.localPosition.x, curLine.transform.localPosition.y + (float)num2, 0f);
			}
		}

		// Token: 0x060002F6 RID: 758 RVA: 0x000119B0 File Offset: 0x0000FBB0
		public void AngleLineResetSize(GameObject curLine)
		{
			this._bgFore.gameObject.SetActive(this.IsOpen);
			curLine.transform.rotation = Quaternion.Euler(0f, 0f, (float)this.Angle);
			// Diagonal length across one cell, e.g. 30 and 40 give 50, truncated to an int.
			int num = (int)Math.Sqrt(Math.Pow((double)this.GridWidth, 2.0) + Math.Pow((double)this.GridHeight, 2.0));
			this._bgBack.rectTransform.sizeDelta = new Vector2((float)this._widthBack, (float)num);
			this._bgFore.rectTransform.sizeDelta = new Vector2((float)this._widthFore, (float)num);
			// A positive angle anchors the line at the right edge of the cell, and otherwise at x
			// 0.
			if (this.Angle > 0)
			{
				curLine.transform.localPosition = new Vector3((float)this.GridWidth, (float)(-(float)this.GridHeight), 0f);
				return;
			}
			curLine.transform.localPosition = new Vector3(0f, (float)(-(float)this.GridHeight), 0f);
		}

		// Token: 0x04000231 RID: 561
		public int _height;

		// Token: 0x04000232 RID: 562
		public int _widthBack;

		// Token: 0x04000233 RID: 563
		public int _widthFore;

		// Token: 0x04000234 RID: 564
		public Image _bgBack;

		// Token: 0x04000235 RID: 565
		public Image _bgFore;

		// Token: 0x04000236 RID: 566
		public int Angle;
	}
}
