/*
 * Keeps a page number for a paged list. Init stores the request delegate and asks for the current
 * page at once. The arrows step the page by one, never below 1, call the delegate and dispatch
 * Event_RefreshTime. The owner then calls RefreshPage with a loader; this undoes a forward step
 * when the page turns out empty or the request returned false, and then shows the page number.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Lannono.Base;
using Lannono.UI.Base;
using Lannono.Proto.FM;
using Lannono.DataMgr;
using Lannono.Proto.CS;
using Lannono.Proto;

namespace Lannono.UI.Common
{
	public class PagingWidget : Widget<PagingWidget>
	{
		protected int _page = 1;
		protected int _plusNum = 1;
		private Transform _root;
		private UnityEngine.UI.Button _left;
		private UnityEngine.UI.Button _right;
		private UnityEngine.UI.Text _num;
		private GetListReq _getListReq;
		private bool _listRefresh;

		public delegate bool GetListReq(int page);
		public delegate T GetItemList<T>(int page) where T : System.Collections.ICollection;

		public override void Awake()
		{
			_root = transform.Find("root");
			_left = Utils.FindComponent<Button>(_root, "left");
			_right = Utils.FindComponent<Button>(_root, "right");
			_num = Utils.FindComponent<Text>(_root, "num");
			_left.onClick.AddListener(() => 
			{
				GetList(-1);
			});
			_right.onClick.AddListener(() => 
			{
				GetList(1);
			});
		}

		public void SetPosition(Vector3 pos)
		{
			_root.transform.localPosition = pos;
		}

		public void Init( GetListReq GetListReq)
		{
			_getListReq = GetListReq;
			// ResetPage calls the delegate too, so it must come after Init.
			_getListReq(_page);
		}

		public void ResetPage()
		{
			_page = 1;
			_getListReq(_page);
		}

		private void GetList(int pageNum)
		{
			_plusNum = pageNum;
			_page += _plusNum;
			if (_page < 1)
			{
				// Going back from page 1 gives 0, which is clamped to 1.
				_page = 1;
			}
			if (_getListReq != null)
			{
				// Only arrow clicks update _listRefresh; Init and ResetPage leave the last value
				// in place.
				_listRefresh = _getListReq(_page);
				EvtDispatcher.Dispatch(EventConst.Event_RefreshTime, null);
			}
		}

		public virtual T RefreshPage<T>(GetItemList<T> GetItemList) where T : System.Collections.ICollection
		{
			T list = GetItemList(_page);//可以用Wrapper.表名.GetUnits()
			if (list.Count < 1 || !_listRefresh)
			{
				// For example, on page 3, pressing right gives page 4, and an empty page 4 steps
				// back to 3. Backward steps and page 1 are never undone.
				if (_page != 1 && _plusNum !=-1)
				{
					_page -= _plusNum;
				}
			}
			ShowPageNum(_page);
			return list;
		}

		public void ShowPageNum(int page)
		{
			_num.text = page.ToString();
		}

		public int CurPage()
		{
			return _page;
		}
	}
}
