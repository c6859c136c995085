/*
 * Lays out a scrollable page of bag slots and keeps it in step with bag events. Init asks GetItems
 * for ids, creates one slot per id in that order and pads with empty slots (id 0) to fill the
 * view. Each slot is recorded in _posInfos by index and in _idPosInfo by id. Grids are handed to
 * ScrollViewEX as factories that build a widget through CreateGridWidget and set its id, toggle
 * group, focus and click callback. Add, delete and count-change events insert, remove or rebuild
 * single slots and renumber positions, while OnRefresh clears everything and runs Init again.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.Base;
using Logic = Lannono.Logic;
using Proto = Lannono.Proto;
using Utils = Lannono.UI.Base.Utils;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Logic.Culture;

namespace Lannono.UI.Culture.Item
{
    public class BaseBagPageWidget <T> : Widget <T> where T : Widget <T>, new()
    {
        #region 变量定义

        /// <summary>
        /// Slots per row; GetFreeGridsNum uses it with VisibleGridsNum to size the padding.
        /// </summary>
        protected int RowGridNum = 5;

        protected int VisibleGridsNum = 30;

        /// <summary>
        /// Slots in display order. Each entry's pos is kept equal to its index after every change.
        /// </summary>
        protected List<PosInfo> _posInfos = new List<PosInfo>();
        /// <summary>
        /// Maps id to slot. All padding slots share id 0, so key 0 holds only the last padding slot
        /// added.
        /// </summary>
        protected Dictionary<ulong, PosInfo> _idPosInfo = new Dictionary<ulong, PosInfo>();

        private ulong _selectId;
        protected Transform _tfContent;
        protected RectTransform _tfScrollView;
        protected Transform _tfPageInfo;
        protected Image _bgPage;
        protected ToggleGroup _togg;


        protected const string BagGridPath = "Culture/Item/BagGridWidget";

        protected ScrollViewEX _scrollViewEX;


        public Action<ulong> GridClick
        {
            get;
            set;
        }

        public ulong SelectId
        {
            get
			{
				return _selectId;
			}
            set
            {
                // Setting SelectId always runs OnSelectId, even when the value is the same.
                _selectId = value;
                OnSelectId();
            }
        }

        virtual protected void OnSelectId()
        {
        }

        virtual protected void OnClickGrid(ulong id)
        {
            // Clicking an empty slot keeps the current selection but still passes 0 to GridClick.
            if (id != 0)
            {
                SelectId = id;
            }
            GridClick?.Invoke(id);
        }
        #endregion


        #region 方法定义

        public override void Awake()
        {
            _tfScrollView = this.transform.Find("bg/ScrollView") as RectTransform;
            _tfContent = this.transform.Find("bg/ScrollView/Content");
            _tfPageInfo = this.transform.Find("bg/PageInfoPos");
            _bgPage = Utils.FindComponent<Image>(this.transform, "bg");
            // The content's ToggleGroup makes the slots' toggles mutually exclusive.
            _togg = _tfContent.GetComponent<ToggleGroup>();
            SetPageInfo();

            _scrollViewEX = _tfScrollView.gameObject.AddComponent<ScrollViewEX>();
            ScrollInfo info = GetScrollViewExInfo();
            // Rows and columns come from GetScrollViewExInfo, so overrides of it take effect here
            // in Awake, before Start.
            _scrollViewEX.Init(_tfContent as RectTransform, info.row, info.col, WidgetHotFixMgr.Instance.Destroy);

            // These handlers are removed again in OnDestroy. Each casts obj directly, so the event
            // payload must be a boxed ulong id.
            EvtDispatcher.Register(EvtEnm.BagItemAddEvt, OnItemAdd);
            EvtDispatcher.Register(EvtEnm.BagItemDeleteEvt, OnBagItemDelete);
            EvtDispatcher.Register(EvtEnm.BagItemCountChangeEvt, OnBagItemCountChange);
        }

        virtual protected void SetPageTransform()
        {
        }
        protected virtual void OnBagItemCountChange(object obj)
        {
            ulong id = (ulong)obj;

            if (_idPosInfo.ContainsKey(id))
            {
                // The slot keeps its position and gets a freshly built grid, whose Id setter
                // reloads the item.
                _scrollViewEX.Replace(_idPosInfo[id].pos, () =>
                {
                    HotFixBase bg = CreateGridWidget(id);
                    IGrid grid = bg as IGrid;

                    grid.Id = id;
                    grid.Togg = _togg;
                    grid.IsFocus = SelectId != 0 && SelectId == id;
                    grid.OnClickGrid = OnClickGrid;
                    grid.BreakClick = GridClick != null;

                    return bg;
                });
            }
        }

        protected virtual void OnItemAdd(object obj)
        {
            ulong id = (ulong)obj;

            if (_idPosInfo.ContainsKey(id))
            {
                return;
            }

            int pos = 0;
            bool found = false;
            // The new item's slot is its index in GetItems; for example, the third id gets pos 2.
            // Ids that are not in GetItems are ignored.
            foreach (ulong key in GetItems())
            {
                if (key == id)
                {
                    found = true;
                    break;
                }

                pos++;
            }

            if (!found)
            {
                return;
            }

            // The last slot, when it is empty padding, is dropped so the total slot count stays
            // the same after the insert. With no padding left, the page grows by one slot instead.
            if (_posInfos.Count > 0 && _posInfos[_posInfos.Count - 1].id == 0)
            {
                _posInfos.RemoveAt(_posInfos.Count - 1);
                _scrollViewEX.Remove(_posInfos.Count);
            }

            _scrollViewEX.InsertCallBack(pos, () =>
            {
                HotFixBase bg = CreateGridWidget(id);
                IGrid grid = bg as IGrid;

                grid.Id = id;
                grid.Togg = _togg;
                grid.IsFocus = SelectId != 0 && SelectId == id;
                grid.OnClickGrid = OnClickGrid;
                grid.BreakClick = GridClick != null;

                return bg;
            });


            PosInfo info = new PosInfo();
            info.id = id;
            info.pos = pos;
            info.count = GetItemCount(id);
            _posInfos.Insert(pos, info);
            _idPosInfo[id] = info;

            // Every slot from the insert point on shifts one place, so its stored pos is
            // rewritten.
            for (int i = pos; i < _posInfos.Count; ++i)
            {
                _posInfos[i].pos = i;
            }
        }

        protected virtual void OnBagItemDelete(object obj)
        {
            ulong id = (ulong)obj;

            if (_idPosInfo.ContainsKey(id) == false)
            {
                return;
            }

            int pos = _idPosInfo[id].pos;
            _idPosInfo.Remove(id);
            // Removing by index relies on pos matching the list index, which the renumbering after
            // each change preserves.
            _posInfos.RemoveAt(pos);

            // The view gets a factory for an empty grid (Id 0) along with the removal.
            _scrollViewEX.Remove(pos, () =>
            {
                HotFixBase bg = CreateGridWidget(0);
                IGrid grid = bg as IGrid;

                grid.Id = 0;
                grid.Togg = _togg;
                grid.IsFocus = SelectId != 0 && SelectId == 0;
                grid.OnClickGrid = OnClickGrid;
                grid.BreakClick = GridClick != null;

                return bg;
            });

            for (int i = pos; i < _posInfos.Count; ++i)
            {
                _posInfos[i].pos = i;
            }

            // A padding entry is appended so the model's slot count is unchanged after the delete.
            NewPosInfo(_posInfos.Count, 0, 0);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove(EvtEnm.BagItemAddEvt, OnItemAdd);
            EvtDispatcher.Remove(EvtEnm.BagItemDeleteEvt, OnBagItemDelete);
            EvtDispatcher.Remove(EvtEnm.BagItemCountChangeEvt, OnBagItemCountChange);
        }

        protected virtual ScrollInfo GetScrollViewExInfo()
        {
            ScrollInfo info = new ScrollInfo();
            info.row = 4;
            info.col = 5;

            return info;
        }

        override public void Start()
        {
            base.Start();

            SetPageTransform();
            Init();
        }

        /// <summary>
        /// Builds the page again from GetItems (a whole bag received, a sort).
        /// </summary>
        protected override void OnRefresh()
        {
            _posInfos.Clear();
            _idPosInfo.Clear();
            _scrollViewEX.Clear();
            Init();
        }

        virtual protected IEnumerable<ulong> GetItems()
        {
            return Enumerable.Empty<ulong>();
        }

        /// <summary>
        /// With 30 visible and 5 per row: 12 items get 18 padding (30 total), 32 items get 5 - 2 +
        /// 5 = 8 (40 total), and 35 items get 10 (45 total). Past a full view, padding completes
        /// the last row and then adds one empty row.
        /// </summary>
        virtual protected int GetFreeGridsNum(int nFillNum)
        {
            if (nFillNum >= VisibleGridsNum)
            {
                return RowGridNum - nFillNum % RowGridNum + RowGridNum;
            }
            else
            {
                return VisibleGridsNum - nFillNum;
            }
        }

        virtual protected void SetPageInfo()
        {
        }

        protected void NewPosInfo(int pos, ulong id, int count)
        {
            PosInfo info = new PosInfo();
            info.id = id;
            info.pos = pos;
            info.count = count;

            _posInfos.Add(info);
            _idPosInfo[id] = info;
        }

        private int GetItemCount(ulong id)
        {
            int itemCount = 0;

            // Equipment counts its RefineAttrs entries and bag items use their overlap_count. Ids
            // found in neither, such as 0, give 0.
            if (Helper.MainRole.Equips.Gets().ContainsKey(id))
            {
                itemCount = Helper.MainRole.Equips.Get(id).RefineAttrs.Count;
            }
            else if (Helper.MainRole.Items.Gets().ContainsKey(id))
            {
                Proto.Com.ItemInfo itemInfo = Helper.MainRole.Items.Get(id).ItemInfo;
                itemCount = itemInfo.overlap_count;
            }

            return itemCount;
        }

        private void SetId(int nPos, ulong uId)
        {
            int count = GetItemCount(uId);

            // Slots that already exist are left unchanged, so SetId only appends.
            if (nPos < _posInfos.Count)
            {
                return;
            }

            NewPosInfo(nPos, uId, count);

            _scrollViewEX.InitCallBack(nPos, () =>
            {
                HotFixBase bg = CreateGridWidget(uId);
                IGrid grid = bg as IGrid;

                grid.Id = uId;
                grid.Togg = _togg;
                grid.IsFocus = SelectId != 0 && SelectId == uId;
                grid.OnClickGrid = OnClickGrid;
                grid.BreakClick = GridClick != null;

                return bg;
            });
        }

        protected void Init()
        {
            // Switching off is allowed while slots are being created, so no toggle is forced on
            // during the build. Afterwards, a selected slot cannot be turned off by clicking it
            // again.
            _togg.allowSwitchOff = true;
            IEnumerable<ulong> items = GetItems();
            int freecount = GetFreeGridsNum(items.Count());
            int pos = 0;

            foreach (ulong a in items)
            {
                this.SetId(pos++, a);
            }

            for (int i = 0; i < freecount; ++i)
            {
                this.SetId(pos++, 0);
            }
            _togg.allowSwitchOff = false;
        }

        virtual protected HotFixBase CreateGridWidget(ulong id)
        {
            // The default ignores id and always builds an EquipBagGridWidget from BagGridPath.
            return Widget<EquipBagGridWidget>.Create(BagGridPath);
        }

        protected void AddToContent(Func<HotFixBase> callBack)
        {
            // Appends a slot factory to the view without touching _posInfos or _idPosInfo.
            _scrollViewEX.Add(callBack);
        }

        protected struct ScrollInfo
        {
            public int row;
            public int col;
            public int hei;
        }

        /// <summary>
        /// Holds the item amount captured when the slot was created, or 0 for padding.
        /// </summary>
        protected class PosInfo
        {
            public ulong id;
            public int pos;
            public int count;
        }
        #endregion
    }
}
