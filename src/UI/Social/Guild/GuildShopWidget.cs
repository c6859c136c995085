/*
 * Builds the guild shop grid. Init attaches a ScrollViewEX to the ScrollView child and configures
 * it with the row and column counts. It then queues one factory per entry of the shop whose id
 * comes from the guild_shop_id setting. A GuildShopItem prefab is instantiated only when the
 * scroll view invokes its factory, and empty placeholder GameObjects pad the last group.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Social.Guild
{
    class GuildShopWidget : Widget<GuildShopWidget>
    {
        private List<GuildShopItem> _items = new List<GuildShopItem>();
        private Transform _content;
        private int _shopRow = 3;
        private int _shopCol = 4;
        protected ScrollViewEX _scrollViewEX;
        public override void Awake()
        {
            _content = Utils.FindComponent<Transform>(transform, "ScrollView/Content");
        }

        public void Init()
        {
            _scrollViewEX = transform.Find("ScrollView").gameObject.AddComponent<ScrollViewEX>();
            // _content is looked up in Awake, so Init must run after Awake.
            _scrollViewEX.Init(_content as RectTransform, _shopRow, _shopCol, WidgetHotFixMgr.Instance.Destroy);
            GetItems();
        }

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>()
            {
                (int)Cmd.S2CGuildItemList,
            });
        }

        protected override void OnRefresh()
        {
            
        }
        
        void GetItems()
        {
            // Existing children are cleared first, so calling GetItems again does not stack a
            // second copy of the grid.
            Utils.DestroyChilds(_content);
            var id = MiscHash.GetUnit("guild_shop_id").value;
            var shop = GeneralShopHash.GetUnit(id);
            foreach (var item in shop)
            {
                // item is the foreach variable, which C# creates afresh for each iteration, so
                // every factory keeps its own shop entry.
                _scrollViewEX.Add(() => GetShopItem(item, id));
            }

            int itemCount = shop.Count;
            // Pads the count to a multiple of _shopRow. With 7 items and _shopRow 3, this gives 3
            // - 7 % 3 = 2 placeholders; a count already divisible by 3 gives 3.
            int emptyCount = _shopRow - itemCount % _shopRow;
            for (int i = 0; i < emptyCount; i++)
            {
                _scrollViewEX.Add(() =>
                {
                    GameObject shopCell = new GameObject("tempGrid");
                    HotFixBase shopItem = new HotFixBase();
                    shopItem.InitGameObject(shopCell);
                    return shopItem;
                });
            }
        }

        private HotFixBase GetShopItem(GeneralShopData item, int shopId)
        {
            GuildShopItem shopItem = new GuildShopItem();
            shopItem.InitGameObject(ResourceMgr.Instantiate("Prefabs/UI/Social/Guild/GuildShopItem"));
            
            shopItem.Init(item, shopId);

            return shopItem;
        }
        
        void DestroyItem()
        {
            foreach (var item in _items)
            {
                Destroy(item.gameObject);
            }
            _items.Clear();
        }

        
    }
}
