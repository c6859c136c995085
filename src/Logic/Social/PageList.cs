/*
 * Base for server-backed paged lists. Init sets the page size, builds the Page store and calls
 * Register. Subclasses send the request in ListGetReq and pass replies to Insert, and GetList
 * reads cached pages. GetReq, ListGetReq and Insert share the current page and its start offset.
 */
using Lannono.Logic.Culture;
using Lannono.Net;
using Herm;
using System.Collections.Generic;

namespace Lannono.Logic.Social
{
    public class PageList<T>
    {
		protected int _page=1;
		protected int _count;

		private bool _isFirst=true;
		protected Page<T> _list;
		protected int _begin;
		protected Channel _channel;


        public void Init(int countPerPage)
        {
			_count = countPerPage;
			_list = new Page<T>(_count);
			_channel = RoleHash.Channel;
			Register();
        }
        protected virtual void Register()
        {
        }
		public bool GetReq(int page)
        {
			_begin = 0;
			int last = _page;
			_page = page;
			// After the first call, only page 1 or a forward move to a page that already holds
			// items goes to the server. Any other move returns false and the cached page is read,
			// with _page already updated.
			if ((_isFirst == false) && (page != 1)) {
				
				if(page > last) {
					if (_list.GetPage (page).Count < 1) {
						return false;
					}
				}else {
					return false;
				}
			}
			_isFirst = false;
			if (_page > 1) {
				// E.g. page 3 with 10 per page starts at offset 20.
				_begin = (_page - 1)  * _count;
			}
			ListGetReq();
			return true;
        }
        public void Remove(T t)
        {
            _list.Remove(t);
        }
		protected virtual void ListGetReq()
        {

        }

        protected virtual void ListGetRes(MsgBody mb, int extId)
        {
			
        }

		public virtual List<T> GetList(int page)
        {
			return _list.GetPage(page);
        }
		public virtual List<T> GetList()
        {
			return _list.GetPage(_page);
        }
		protected void Insert(List<T> list)
        {
			if (_page <= _list.PageCount()) {
				_list.Insert (_page, list);
			} else {
				_list.Insert (list);
			}
			// The check sees list after Page.Insert, which empties it when splitting. E.g. with 10
			// per page on page 1, 5 items give one page of 5 followed by an empty page, so
			// GetReq(2) returns false.
			if (list.Count <= _count) {
				_list.Clear (_page + 1);
				_list.Insert (new List<T> ());
			}
        }

		public void Clear()
		{
			_list.Clear();
			_page = 1;
			_begin = 0;
		}
    }
}
