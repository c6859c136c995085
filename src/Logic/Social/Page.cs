/*
 * Splits items of type T into pages of at most countPerPage items, addressed by 1-based page
 * numbers, so a paged list can fill pages from server batches and read them back. Insert either
 * overwrites pages from a given number onward or appends new ones, and Clear(page) trims the pages
 * after a number. Lists passed to Insert are either stored by reference or emptied as they are
 * split.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Net;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Herm;

namespace Lannono.Logic.Social
{
    public class Page<T>
    {
		private List<List<T>> _pageList;
        private int _countPerPage;

        public Page(int countPerPage)
        {
            _countPerPage = countPerPage;
            _pageList = new List<List<T>>();
        }

        /// <summary>
        /// Keeps the first page pages and drops the rest; e.g. 5 pages and Clear(2) leave 2. A
        /// number above PageCount does nothing.
        /// </summary>
        public void Clear(int page)
        {
            if (_pageList.Count >= page)
            {
                _pageList.RemoveRange(page, _pageList.Count - page);
            }
        }

        /// <summary>
        /// Removes the first match from the first page holding it; pages are not rebalanced, so
        /// that page just gets shorter.
        /// </summary>
        public void Remove(T t)
        {
			for(int i=0;i<_pageList.Count;i++) {
				if(_pageList[i].Contains(t)) {
					_pageList[i].Remove(t);
					return;
				}
			}
        }
        public void Clear()
        {
            _pageList.Clear();
        }
        /// <summary>
        /// Overwrites from page onward when page is at most PageCount, adding pages as needed;
        /// larger numbers append instead. E.g. with 10 per page and 1 page held, Insert(1, 25
        /// items) sets page 1 to items 0-9, adds pages of 10 and 5, and leaves list empty.
        /// </summary>
        public void Insert(int page,List<T> list)
        {
            if (_pageList.Count >= page)
            {
                if (list.Count > _countPerPage)
                {
                    int p = page;
                    while (list.Count > 0)
                    {
                        int c = _countPerPage;
                        if (list.Count < _countPerPage)
                        {
                            c = list.Count;
                        }
                        List<T> part = list.GetRange(0, c);
                        if(_pageList.Count < p) {
                            NewPage();
                        }
                        _pageList[p-1] = part;
                        list.RemoveRange(0, c);
                        ++p;
                    }
                    return;
                }
                else
                {
                    // A list that fits is stored as it is, not copied.
                    _pageList[page - 1] = list;
                    return;
                }
            }
            Insert(list);
        }
        public void Insert(List<T> list)
        {
            // An empty list still adds one empty page.
            if (list.Count <= _countPerPage)
            {
                NewPage().AddRange(list);
                return;
            }
            while (list.Count > 0)
            {
                List<T> page = NewPage();
                int c = _countPerPage;
                if (list.Count < _countPerPage)
                {
                    c = list.Count;
                }
                page.AddRange(list.GetRange(0, c));
                list.RemoveRange(0, c);
            }
        }

        public int TotalCount()
        {
            int c = 0;
            foreach (List<T> t in _pageList)
            {
                c += t.Count;
            }
            return c;
        }
        public int PageCount()
        {
            return _pageList.Count;
        }

        public List<T> NewPage()
        {
            List<T> list = new List<T>();
            _pageList.Add(list);
            return list;
        }

        /// <summary>
        /// Out-of-range numbers get a new empty list that is not stored.
        /// </summary>
        public List<T> GetPage(int page)
        {
            if (_pageList.Count >= page)
            {
                return _pageList[page - 1];
            }
            return new List<T>();
        }
    }
}
