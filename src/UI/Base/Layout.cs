/*
 * Groups widgets under one shared container on the middle canvas, forwards the Unity update
 * callbacks to each registered widget, and removes them together. The first Sink, SinkEX or
 * Sink-with-brother call creates the container, named "Layout" plus that widget's name, and
 * attaches it with that method's layout rules. Sinking a widget that is already registered only
 * reactivates it. Rise hides a widget but keeps it registered, so a later Sink shows it again.
 * HideLayout, ShowLayout and Destroy use the container, so they need at least one Sink first.
 */
using System;
using UnityEngine;
using Lannono;
using Lannono.Base;
using System.Collections.Generic;

namespace Lannono.UI.Base
{
	public class Layout
	{
		/// <summary>
		/// Registration set, so a widget is added only once. The update loops visit widgets in the
		/// set's unspecified order.
		/// </summary>
		public HashSet<HotFixBase> _widgets = new HashSet<HotFixBase>();

		/// <summary>
		/// Null until the first Sink variant creates it. After that it is reused for every later
		/// widget.
		/// </summary>
		private Transform _layoutRoot;

		public void Update()
		{
			foreach (HotFixBase current in this._widgets)
			{
				current.Update();
			}
		}

		public void LateUpdate()
		{
			foreach (HotFixBase current in this._widgets)
			{
				current.LateUpdate();
			}
		}

		public void FixedUpdate()
		{
			foreach (HotFixBase current in this._widgets)
			{
				current.FixedUpdate();
			}
		}

		/// <summary>
		/// Stretches the child to fill the parent with zero offsets. SetParent appends the child
		/// last, so taking the brother's index moves the brother back one and puts the child
		/// directly before it. A null brother puts the child first.
		/// </summary>
		private void AttachWidget(Transform parent, Transform child, Transform brother)
		{
			if (!child.gameObject.activeSelf)
			{
				child.gameObject.SetActive(true);
			}
			child.SetParent(parent);
			child.localPosition = Vector3.zero;
			child.localScale = Vector3.one;
			RectTransform component = child.GetComponent<RectTransform>();
			component.anchorMax = Vector3.one;
			component.anchorMin = Vector3.zero;
			component.offsetMin = Vector3.zero;
			component.offsetMax = Vector3.zero;
			if (brother != null)
			{
				child.SetSiblingIndex(brother.GetSiblingIndex());
			}
			else
			{
				child.SetAsFirstSibling();
			}
		}

		/// <summary>
		/// Centres the anchors and sets a fixed 1334x750 rect around the parent's centre, whatever
		/// the parent's size. Offsets of ±667 and ±375 give that size. When firstSibling is false
		/// the child stays last, as SetParent left it.
		/// </summary>
		private void AttachWidget(Transform parent, Transform child, bool firstSibling)
		{
			if (!child.gameObject.activeSelf)
			{
				child.gameObject.SetActive(true);
			}
			child.SetParent(parent);
			child.localPosition = Vector3.zero;
			child.localScale = Vector3.one;
			RectTransform component = child.GetComponent<RectTransform>();
			component.anchorMax = Vector3.one * 0.5f;
			component.anchorMin = Vector3.one * 0.5f;
			component.offsetMin = new Vector2(-667f, -375f);
			component.offsetMax = new Vector2(667f, 375f);
			if (firstSibling)
			{
				child.SetAsFirstSibling();
			}
		}

		/// <summary>
		/// Same as the fixed-size overload, except that the child stretches to fill its parent like
		/// the brother variant.
		/// </summary>
		private void AttachWidgetEX(Transform parent, Transform child, bool firstSibling)
		{
			if (!child.gameObject.activeSelf)
			{
				child.gameObject.SetActive(true);
			}
			child.SetParent(parent);
			child.localPosition = Vector3.zero;
			child.localScale = Vector3.one;
			RectTransform component = child.GetComponent<RectTransform>();
			component.anchorMax = Vector3.one;
			component.anchorMin = Vector3.zero;
			component.offsetMin = Vector3.zero;
			component.offsetMax = Vector3.zero;
			if (firstSibling)
			{
				child.SetAsFirstSibling();
			}
		}

		public void Sink(HotFixBase widget, bool firstSibling)
		{
			// A repeat call for a registered widget only reactivates it and returns. The widget
			// keeps its current sibling order and parent.
			if (this._widgets.Contains(widget))
			{
				if (!widget.gameObject.activeSelf)
				{
					widget.SetActive(true);
				}
				return;
			}
			this._widgets.Add(widget);
			// The container gets the layout of whichever Sink variant runs first. If Sink runs
			// first it is fixed-size and centred, even if SinkEX is used later.
			if (this._layoutRoot == null)
			{
				GameObject gameObject = new GameObject("Layout" + widget.name);
				gameObject.AddComponent<RectTransform>();
				this._layoutRoot = gameObject.transform;
				Transform canvas = UIRoot.GetCanvas(CanvasLevel.Middle);
				this.AttachWidget(canvas, this._layoutRoot, false);
			}
			this.AttachWidget(this._layoutRoot, widget.transform, firstSibling);
		}

		public void SinkEX(HotFixBase widget, bool firstSibling)
		{
			if (this._widgets.Contains(widget))
			{
				if (!widget.gameObject.activeSelf)
				{
					widget.SetActive(true);
				}
				return;
			}
			this._widgets.Add(widget);
			if (this._layoutRoot == null)
			{
				GameObject gameObject = new GameObject("Layout" + widget.name);
				gameObject.AddComponent<RectTransform>();
				this._layoutRoot = gameObject.transform;
				Transform canvas = UIRoot.GetCanvas(CanvasLevel.Middle);
				this.AttachWidgetEX(canvas, this._layoutRoot, false);
			}
			this.AttachWidgetEX(this._layoutRoot, widget.transform, firstSibling);
		}

		public void Sink(HotFixBase widget, Transform brother)
		{
			// Unlike the other two variants, this one reactivates through gameObject.SetActive
			// rather than the widget's own SetActive.
			if (this._widgets.Contains(widget))
			{
				if (!widget.gameObject.activeSelf)
				{
					widget.gameObject.SetActive(true);
				}
				return;
			}
			this._widgets.Add(widget);
			if (this._layoutRoot == null)
			{
				GameObject gameObject = new GameObject("Layout" + widget.name);
				gameObject.AddComponent<RectTransform>();
				this._layoutRoot = gameObject.transform;
				Transform canvas = UIRoot.GetCanvas(CanvasLevel.Middle);
				this.AttachWidget(canvas, this._layoutRoot, false);
			}
			this.AttachWidget(this._layoutRoot, widget.transform, brother);
		}

		public void Rise(HotFixBase widget)
		{
			if (this._widgets.Contains(widget))
			{
				widget.SetActive(false);
			}
		}

		/// <summary>
		/// Each widget's children go through the manager first. Destroying the container then
		/// removes whatever is still parented under it, and the set is emptied.
		/// </summary>
		public void Destroy()
		{
			foreach (HotFixBase current in this._widgets)
			{
				if (current != null)
				{
					WidgetHotFixMgr.Instance.DestroyChilds(current.transform);
				}
			}
			UnityEngine.Object.Destroy(this._layoutRoot.gameObject);
			this._widgets.Clear();
		}

		public bool Existed(HotFixBase widget)
		{
			return this._widgets.Contains(widget);
		}

		/// <summary>
		/// Returns false and destroys nothing for a widget this layout never registered.
		/// </summary>
		public bool RemoveWidget(HotFixBase widget)
		{
			if (this._widgets.Contains(widget))
			{
				this._widgets.Remove(widget);
				WidgetHotFixMgr.Instance.Destroy(widget.gameObject);
				return true;
			}
			return false;
		}

		public void HideLayout()
		{
			this._layoutRoot.gameObject.SetActive(false);
		}

		public void ShowLayout()
		{
			this._layoutRoot.gameObject.SetActive(true);
		}
	}
}
