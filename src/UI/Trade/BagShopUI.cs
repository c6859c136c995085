/*
 * Builds the bag shop list on wake-up: it reads the goods of shop 1, clones a template row under
 * the scroll container for each entry whose item id resolves in the item or equip table, and wraps
 * each clone in a ShopItem. The template is destroyed afterwards, so InitItem can run only once
 * per instance.
 */
using System.Collections.Generic;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine;

namespace Lannono.UI.Trade
{
    public class BagShopUI : Widget<BagShopUI>
    {
        private Transform _tfItemRoot;

        private Transform _tfItem;

        private List<ShopItem> _shopItems;

        public override void Awake()
        {
            _tfItemRoot = base.transform.Find("VerticalScrollRect/Container");
            _tfItem = base.transform.Find("VerticalScrollRect/ShopItem");
            InitItem();
        }

        private void InitItem()
        {
            // A null list leaves _shopItems null, which OnDestroy handles with its
            // null-conditional call.
            List<int> items = ShopHash.GetItems(1);
            if (items == null)
            {
                return;
            }
            _shopItems = new List<ShopItem>();
            for (int i = 0; i < items.Count; i++)
            {
                ShopData unit = ShopHash.GetUnit(items[i], true);
                if (ItemHash.GetUnit(unit.item_id, false) != null || EquipHash.GetUnit(unit.item_id, false) != null)
                {
                    GameObject gameObject = UnityEngine.Object.Instantiate(_tfItem.gameObject);
                    gameObject.transform.SetParent(_tfItemRoot);
                    gameObject.transform.localScale = Vector3.one;
                    gameObject.SetActive(true);
                    ShopItem shopItem = new ShopItem();
                    shopItem.InitGameObject(gameObject);
                    _shopItems.Add(shopItem);
                }
            }
            Destroy(_tfItem.gameObject);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            _shopItems?.Clear();
        }
    }
}
