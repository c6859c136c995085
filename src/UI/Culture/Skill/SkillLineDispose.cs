/*
 * Sizes and places the connector lines of a skill tree. Init caches a line's background and
 * foreground images and their starting height and widths. The resize methods stretch both images,
 * show the foreground only when IsOpen is set, and move the line. Init must run before either
 * resize method.
 */
using System;
using Lannono.Base;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Skill
{
	public class SkillLineDispose
	{
		public int Space { get; set; }

		public int GridWidth { get; set; }

		public int GridHeight { get; set; }

		public bool IsOpen { get; set; }

		public void Init(GameObject curSkillLine)
		{
			this._bgBack = Utils.FindComponent<Image>(curSkillLine.transform, "Background");
			this._bgFore = Utils.FindComponent<Image>(curSkillLine.transform, "Foreground");
			this._height = (int)this._bgBack.rectTransform.rect.height;
			this._widthBack = (int)this._bgBack.rectTransform.rect.width;
			this._widthFore = (int)this._bgFore.rectTransform.rect.width;
		}

		public void VerticalLineResetSize(GameObject curLine)
		{
			this._bgFore.gameObject.SetActive(this.IsOpen);
			if (this.Space > 1)
			{
				// The length covers Space line heights plus Space-1 gaps of GridWidth. With height
				// 20, Space 3 and GridWidth 80, that is 60+160=220, and the offset
				// -(220-20)/2=-100 moves the line down 100. A Space of 1 or less only toggles the
				// foreground.
				int length = this._height * this.Space + (this.Space - 1) * this.GridWidth;
				this._bgBack.rectTransform.sizeDelta = new Vector2(this._widthBack, length);
				this._bgFore.rectTransform.sizeDelta = new Vector2(this._widthFore, length);
				int offset = -(length - this._height) / 2;
				curLine.transform.localPosition = new Vector3(curLine.transform.localPosition.x, curLine.transform.localPosition.y + offset, 0f);
			}
		}

		public void AngleLineResetSize(GameObject curLine)
		{
			this._bgFore.gameObject.SetActive(this.IsOpen);
			curLine.transform.rotation = Quaternion.Euler(0f, 0f, this.Angle);
			// The length is the truncated hypotenuse of GridWidth by GridHeight; for example, 30
			// by 40 gives 50.
			int length = (int)Math.Sqrt(Math.Pow(this.GridWidth, 2.0) + Math.Pow(this.GridHeight, 2.0));
			this._bgBack.rectTransform.sizeDelta = new Vector2(this._widthBack, length);
			this._bgFore.rectTransform.sizeDelta = new Vector2(this._widthFore, length);
			// A positive Angle anchors the line at (GridWidth, -GridHeight); zero or negative
			// anchors it at (0, -GridHeight).
			if (this.Angle > 0)
			{
				curLine.transform.localPosition = new Vector3(this.GridWidth, -(float)this.GridHeight, 0f);
				return;
			}
			curLine.transform.localPosition = new Vector3(0f, -(float)this.GridHeight, 0f);
		}

		public int _height;

		public int _widthBack;

		public int _widthFore;

		public Image _bgBack;

		public Image _bgFore;

		public int Angle;
	}
}
