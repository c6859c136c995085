/*
 * Base for pop-up menus built from a shared prefab. A subclass overrides AddButton to call Add
 * once per entry, and ShowMenu adds the entries and then places the menu at the mouse. Each Add
 * grows the panel height by a fixed step. Every entry destroys the menu after its own callback
 * runs, and so does the close zone.
 */
using Lannono.UI.Base;
using Lannono.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Common
{
	/// <summary>
	/// T is the concrete subclass itself, so Create and GetWidget return that type.
	/// </summary>
	public class MenuListWidget<T> : Widget<T> where T : MenuListWidget<T>, new()
	{
		private Transform _tabList;
		private Transform _root;
		private float _offset;
		/// <summary>
		/// This is the panel height before any entry. Add adds 55 per entry, so three entries give
		/// 20 + 3 × 55 = 185.
		/// </summary>
		private float _rootHeight = 20;

		public static T0 CreateMenuList<T0>() where T0 : MenuListWidget<T0>, new()
		{
			var widget = Widget<T0>.Create("Common/MenuListWidget");
			widget.SinkWidgetEX(false);
			Utils.IsTopCanvasWidget(widget.transform);
			return widget;
		}

		public override void Awake()
		{
			_offset = 55;
			_tabList = transform.Find("root/tabList");
			_root = transform.Find("root");
			Utils.RectTransform(_root).sizeDelta = new Vector2(Utils.RectTransform(_root).sizeDelta.x, _rootHeight);
			Utils.FindComponent<Button>(transform, "closeZone").onClick.AddListener(() =>
			{
				DestroyMyself();
			});
		}

		protected void ShowMenu()
		{
			// AddButton runs first because SetPosition clamps using the height that the entries
			// produce.
			AddButton();
			SetPosition();
		}

		protected virtual void AddButton()
		{				
		}

		public void Add(string title, UnityEngine.Events.UnityAction callback = null)
		{
			GameObject GO = Lannono.Base.ResourceMgr.Instantiate("Prefabs/UI/Common/MenuListWidgetTab");
			Utils.SetParent(_tabList, GO.transform);
			Utils.FindComponent<Text>(GO.transform, "Text").text = DataMgr.Wrapper.Language.GetStr(title);
			Button btn = GO.transform.GetComponent<Button>();
			if(callback != null)
			{
				btn.onClick.AddListener(callback);
			}
			// This listener is added after the caller's, so the entry's action runs before the
			// menu is destroyed.
			btn.onClick.AddListener(() =>
			{
				DestroyMyself();
			});			
			_rootHeight += _offset;
			Utils.RectTransform(_root).sizeDelta = new Vector2(Utils.RectTransform(_root).sizeDelta.x, _rootHeight);			
		}

		public void SetPosition()
		{
			Vector2 pos = Utils.ScreenPosToUIPos(Input.mousePosition);
			Vector2 size = Utils.ScreenPosToUIPos(new Vector2(Screen.width, Screen.height));
			float width = Utils.RectTransform(_root).sizeDelta.x;
			// Flips the menu to the left of the cursor when it would run past the right edge: with
			// a UI width of 1920, cursor x 1800 and menu width 200, 120 < 200, so x becomes 1600.
			if (size.x - pos.x < width)
			{
				pos.x -= width;
			}
			// Keeps y no larger than the screen height minus the panel height.
			if (pos.y > size.y - _rootHeight)
			{
				pos.y = size.y - _rootHeight;
			}
			(_root.transform as RectTransform).anchoredPosition = pos;
		}
	}
}
