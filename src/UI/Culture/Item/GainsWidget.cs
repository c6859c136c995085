/*
 * Popup that lists the ways to obtain one item. DataId must be set before a refresh. OnRefresh
 * looks the item up, places a standalone grid and the colour-tinted name, then builds one row per
 * configured gain entry. The gain type picks the row class, and all rows come from one prefab. An
 * item with no gains gets a synthesized market row. Clicking a row or the background mask destroys
 * the popup, and Start gives it its own sorted canvas.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic;
using Lannono.Logic.Culture;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

/**
 * 获得物品界面
 */

namespace Lannono.UI.Culture.Item
{
    public class GainsWidget : Widget<GainsWidget>
    {
        /// <summary>
        /// _rootContent is the scroll list that holds the gain rows; _rootItem holds the item's
        /// icon slot.
        /// </summary>
        private Transform _rootContent;
        private Transform _rootItem;
        private Text _name;
        /// <summary>
        /// Item config id; if the lookup in OnRefresh fails, the refresh leaves the widget as it
        /// was.
        /// </summary>
        public int DataId;

        /// <summary>
        /// Every row class below is created from this one prefab; the class chosen sets the row's
        /// behaviour.
        /// </summary>
        private const string GainGridPath = "Culture/Item/GainGridWidget";

        public override void Awake()
        {
            Utils.IsTopCanvasWidget(transform);
            _rootItem = transform.Find("ItemPos");
            _rootContent = transform.Find("ScrollView/Viewport/Content");
            _name = transform.FindComponent<Text>("itemName");
            var mask = transform.FindComponent<Image>("mask").gameObject;
            // Clicking the full-screen mask closes the popup.
            Utils.GetGoButton(mask).onClick.AddListener(() => OnClose(mask));
        }

        public override void Start()
        {
            base.Start();
            // With its own Canvas set to overrideSorting at order 1 on the "UI" layer, the popup
            // draws above canvases on that layer with a lower order.
            gameObject.AddComponent<GraphicRaycaster>();
            gameObject.AddComponent<Canvas>();
            var canvas = transform.GetComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingLayerName = "UI";
            canvas.sortingOrder = 1;
        }

        protected override void OnRefresh()
        {
            var item = DataMgr.Wrapper.ItemHash.GetUnit(DataId);
            // An unknown id returns before anything is cleared, so earlier content stays.
            if (item == null)
                return;
            // Old children are destroyed before rebuilding, so repeated refreshes do not stack
            // icons or rows.
            Utils.DestroyChilds(_rootItem);
            // The icon slot shows the same item, with the int DataId widened to the slot's ulong
            // Id.
            var itemLevel = Widget<AloneBagGridWidget>.Create("Culture/Item/BagGridWidget");
            itemLevel.Id = (ulong)DataId;
            Utils.SetParent(_rootItem, itemLevel.transform);
            var itemName = Language.GetStr(item.name);
            _name.text = Utils.GetItemNameWithColor(itemName, item.color);
            Utils.DestroyChilds(_rootContent);
            // Rows are created in the same order as the item's gains list.
            for (var i = 0; i < item.gains.Count; i++)
            {
                // The stored int is cast straight to ItemGainType, so the numeric values of the
                // enum must match the config data.
                var itemGainType = (ItemGainType)item.gains[i].type;
                switch (itemGainType)
                {

                    // Each case differs only in the row class it creates; the data id, gain entry
                    // and close-on-click callback are set the same way every time.
                    case ItemGainType.IGTCashShop:
                        {
                            var gainGridWidget = Widget<CashShopGainGridWidget>.Create(GainGridPath);
                            gainGridWidget.DataId = DataId;
                            gainGridWidget.GainInfo = item.gains[i];
                            gainGridWidget.OnClickEvent = OnClickGrid;
                            Utils.SetParent(_rootContent, gainGridWidget.transform);
                            break;
                        }
                    case ItemGainType.IGTNpcShop:
                        {
                            var gainGridWidget = Widget<NpcShopGainGridWidget>.Create(GainGridPath);
                            gainGridWidget.DataId = DataId;
                            gainGridWidget.GainInfo = item.gains[i];
                            gainGridWidget.OnClickEvent = OnClickGrid;
                            Utils.SetParent(_rootContent, gainGridWidget.transform);
                            break;
                        }
                    case ItemGainType.IGTMonster:
                        {
                            var gainGridWidget = Widget<MonsterGainGridWidget>.Create(GainGridPath);
                            gainGridWidget.DataId = DataId;
                            gainGridWidget.GainInfo = item.gains[i];
                            gainGridWidget.OnClickEvent = OnClickGrid;
                            Utils.SetParent(_rootContent, gainGridWidget.transform);
                            break;
                        }
                    case ItemGainType.IGTCompose:
                        {
                            var gainGridWidget = Widget<ComposeGainGridWidget>.Create(GainGridPath);
                            gainGridWidget.DataId = DataId;
                            gainGridWidget.GainInfo = item.gains[i];
                            gainGridWidget.OnClickEvent = OnClickGrid;
                            Utils.SetParent(_rootContent, gainGridWidget.transform);
                            break;
                        }
                    case ItemGainType.IGTDeCompose:
                        {
                            var gainGridWidget = Widget<DeComposeGainGridWidget>.Create(GainGridPath);
                            gainGridWidget.DataId = DataId;
                            gainGridWidget.GainInfo = item.gains[i];
                            gainGridWidget.OnClickEvent = OnClickGrid;
                            Utils.SetParent(_rootContent, gainGridWidget.transform);
                            break;
                        }
                    case ItemGainType.IGTInstance:
                        {
                            var gainGridWidget = Widget<InstanceGainGridWidget>.Create(GainGridPath);
                            gainGridWidget.DataId = DataId;
                            gainGridWidget.GainInfo = item.gains[i];
                            gainGridWidget.OnClickEvent = OnClickGrid;
                            Utils.SetParent(_rootContent, gainGridWidget.transform);
                            break;
                        }
                    case ItemGainType.IGTActivity:
                        {
                            var gainGridWidget = Widget<ActivityGainGridWidget>.Create(GainGridPath);
                            gainGridWidget.DataId = DataId;
                            gainGridWidget.GainInfo = item.gains[i];
                            gainGridWidget.OnClickEvent = OnClickGrid;
                            Utils.SetParent(_rootContent, gainGridWidget.transform);
                            break;
                        }

                    case ItemGainType.IGTPay:
                        {
                            var gainGridWidget = Widget<PayGainGridWidget>.Create(GainGridPath);
                            gainGridWidget.DataId = DataId;
                            gainGridWidget.GainInfo = item.gains[i];
                            gainGridWidget.OnClickEvent = OnClickGrid;
                            Utils.SetParent(_rootContent, gainGridWidget.transform);
                            break;
                        }
                    case ItemGainType.IGTExchange:
                        {
                            var gainGridWidget = Widget<ExchangeGainGridWidget>.Create(GainGridPath);
                            gainGridWidget.DataId = DataId;
                            gainGridWidget.GainInfo = item.gains[i];
                            gainGridWidget.OnClickEvent = OnClickGrid;
                            Utils.SetParent(_rootContent, gainGridWidget.transform);
                            break;
                        }
                    // IGTMarket has no case of its own, so it lands here together with IGTNone and
                    // any number outside the enum.
                    default:
                        {
                            var gainGridWidget = Widget<MarketGainGridWidget>.Create(GainGridPath);
                            gainGridWidget.DataId = DataId;
                            gainGridWidget.GainInfo = item.gains[i];
                            gainGridWidget.OnClickEvent = OnClickGrid;
                            Utils.SetParent(_rootContent, gainGridWidget.transform);
                            break;
                        }
                }
            }
            // With an empty gains list, a market entry is made with param set to the item id and
            // val 0, so the list is never empty.
            if (item.gains.Count == 0)
            {
                var gainGridWidget = Widget<MarketGainGridWidget>.Create(GainGridPath);
                gainGridWidget.DataId = DataId;
                gainGridWidget.GainInfo = new Proto.Com.TypeParamVal() { type = (int)ItemGainType.IGTMarket, param = DataId, val = 0 };
                gainGridWidget.OnClickEvent = OnClickGrid;
                Utils.SetParent(_rootContent, gainGridWidget.transform);
            }
        }



        /// <summary>
        /// A row click also closes the popup once the row has handled it.
        /// </summary>
        private void OnClickGrid()
        {
            DestroyMyself();
        }

        private void OnClose(GameObject go)
        {
            DestroyMyself();
        }

        /// <summary>
        /// Numbered from IGTNone = 0 upward: IGTCashShop 1, IGTNpcShop 2, IGTMarket 3, and so on to
        /// IGTExchange 10; inserting or reordering members changes how config types map to rows.
        /// </summary>
        public enum ItemGainType
        {
            IGTNone = 0,
            IGTCashShop,
            IGTNpcShop,
            IGTMarket,
            IGTMonster,
            IGTCompose,
            IGTDeCompose,
            IGTInstance,
            IGTActivity,
            IGTPay,
            IGTExchange
        }
    }
}
