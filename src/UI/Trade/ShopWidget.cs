/*
 * Shows one shop tab as a grid of ShopItem cells that a ScrollViewEX builds on demand, and updates
 * daily purchase counts from the role's ShopInfo. Init must run after Awake: it stores the shop,
 * tab and currency callback, attaches the scroll view, and queues one builder per item plus filler
 * cells. Each builder records its cell in _items by goods_idx, which is how OnRefresh reaches the
 * cells. InitShopItem is virtual so derived pages can build a different cell.
 */
using System;
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Trade
{
    public class ShopWidget : Widget<ShopWidget>
    {
        protected int _shopId;
        private string _tabId;
        protected Transform _content;

        protected ScrollViewEX _scrollViewEX;
        /// <summary>
        /// Rows and columns passed to the scroll view; the row count also decides how many filler
        /// cells are added.
        /// </summary>
        private readonly int _shopRow = 3;
        private readonly int _shopCol = 4;
        private Dictionary<int, HotFixBase> _items;
        private Action<string, int> _setMoney;

        public override void Awake()
        {
            _items = new Dictionary<int, HotFixBase>();
            _content = Utils.FindComponent<Transform>(transform, "bg/ScrollView/Content");
        }

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(
                new List<int>()
                {
                    (int) Cmd.NpcShopGetRes,
                    (int) Cmd.NpcShopBoughtNotify,
                    (int) Cmd.ScShopUpdateRes
                }
            );
        }

        public void Init(int shopID, string tabID, Action<string, int> setMoney)
        {
            _shopId = shopID;
            _tabId = tabID;
            _setMoney = setMoney;
            _scrollViewEX = transform.Find("bg/ScrollView").gameObject.AddComponent<ScrollViewEX>();
            _scrollViewEX.Init(_content as RectTransform, _shopRow, _shopCol, WidgetHotFixMgr.Instance.Destroy);
            GetItems(_tabId);
        }

        protected override void OnRefresh()
        {
            base.OnRefresh();
            var shopInfo = MainRole.Shop.ShopInfo;

            // Refresh does nothing when ShopInfo belongs to another shop or lists no goods.
            if (shopInfo.shop_id != _shopId || shopInfo.goods_infos.Count <= 0)
                return;
            foreach (var goodsInfo in shopInfo.goods_infos)
            {
                var item = DataMgr.Wrapper.GeneralShopHash.GetItemByGoodsIdx(_shopId, goodsInfo.goods_idx);
                // Goods with no daily limit, and goods whose cell hasn't been built yet, are
                // passed over.
                if (item.max_day_num == 0)
                    continue;
                if (_content.transform.childCount == 0)
                    continue;
                if (!_items.ContainsKey(goodsInfo.goods_idx))
                    continue;
                (_items[goodsInfo.goods_idx] as IShopItem).SetCount(goodsInfo.bought_num, item.max_day_num);
            }
        }

        private void GetItems(string tabId)
        {
            Utils.DestroyChilds(_content);

            var items = DataMgr.Wrapper.GeneralShopHash.GetItems(_shopId, _tabId);
            foreach (var item in items)
                _scrollViewEX.Add(() => GetShopItem(item));
            // The tab currency comes from items[0], so the tab needs at least one item; an empty
            // list throws here.
            _setMoney(tabId, items[0].price.type);
            // The filler count is _shopRow minus the shop's total entry count modulo _shopRow.
            // With 7 entries and 3 rows, 7 % 3 = 1, so two empty cells are added.
            var gridCount =
                _shopRow -
                DataMgr.Wrapper.GeneralShopHash.GetUnit(_shopId).Count % _shopRow;
            for (var i = 0; i < gridCount; i++)
                _scrollViewEX.Add(() =>
                {
                    // Each filler is a bare GameObject wrapped in a HotFixBase so the scroll view
                    // can treat it like any other cell.
                    var tempGo = new GameObject("tempGrid");
                    var tempGrid = new HotFixBase();
                    tempGrid.InitGameObject(tempGo);
                    return tempGrid;
                });
        }

        private HotFixBase GetShopItem(GeneralShopData item)
        {
            var hotFix = InitShopItem(item);
            // Keeps the latest cell built for a goods_idx, so OnRefresh updates the live one when
            // the scroll view builds the cell again.
            _items[item.goods_idx] = hotFix;

            return hotFix;
        }

        protected virtual HotFixBase InitShopItem(GeneralShopData item)
        {
            // The default cell is a ShopItem built from its prefab and given this entry and shop
            // id; derived pages override this method to build other cell types.
            var go = new ShopItem();
            go.InitGameObject(ResourceMgr.Instantiate("Prefabs/UI/Trade/ShopItem"));
            go.Init(item, _shopId);
            return go;
        }
    }
}
