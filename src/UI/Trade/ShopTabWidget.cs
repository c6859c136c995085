/*
 * Builds the tab bar for one shop and creates a shop page per tab, choosing the page class from
 * the tab's SpecialShopHash type. Init sends a shop request and stores the shop id that
 * OnGetTitles and OnTabWidgets read. OnGetTitles fills _tabNames in the same order as the titles,
 * so a tab index maps directly to its tab key. Each page calls SetMoney back with its price
 * currency, which is remembered per tab and pushed to the top bar on tab change.
 */
using System.Collections.Generic;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.View;

namespace Lannono.UI.Trade
{
    public class ShopTabWidget : MajorTabWidget<ShopTabWidget>
    {
        public List<string> _tabNames = new List<string>();
        public Dictionary<string, int> _types = new Dictionary<string, int>();
        protected int _shopId;

        public void Init(int shopID)
        {
            Helper.MainRole.Shop.ShopGetReq(shopID);
            _shopId = shopID;
        }

        protected override string GetItemPath()
        {
            return "Prefabs/UI/Social/Team/MyTeamWidgetTab";
        }

        protected override void OnGetTitles(List<string> titles)
        {
            var tabs = DataMgr.Wrapper.GeneralShopHash.GetTabs(_shopId);
            foreach (var tab in tabs)
            {
                var data = DataMgr.Wrapper.SpecialShopHash.GetUnit(tab, false);
                // Tabs whose SpecialShopHash entry has tab_type 1 get neither a title nor a
                // _tabNames slot, which keeps titles and keys aligned.
                if (data != null && 1 == data.tab_type)
                    continue;
                titles.Add(DataMgr.Wrapper.Language.GetStr(tab));
                _tabNames.Add(tab);
            }
        }

        protected override void OnTabChange(bool isOn, int tabIdx)
        {
            base.OnTabChange(isOn, tabIdx);
            var tabs = DataMgr.Wrapper.GeneralShopHash.GetTabs(_shopId);
            // A tab has a currency only after its page has called SetMoney; before that, switching
            // to it leaves the top bar unchanged.
            if (_types.ContainsKey(_tabNames[tabIdx]))
            {
                SetMoney(_tabNames[tabIdx], _types[_tabNames[tabIdx]]);
            }
        }

        public void SetMoney(string tab, int type)
        {
            // The first currency recorded for a tab is kept. Later calls for the same tab still
            // update the top bar but not the record.
            if (!_types.ContainsKey(tab)) _types.Add(tab, type);

            var top = UI.Base.Widget<ShopTopWidget>.GetWidget();
            if (top == null)
            {
                return;
            }
            // The top bar is given just this one currency type.
            top._moneyTypes = new int[] { type };
            top.ShowMoney();
        }

        protected override void OnTabWidgets(TabIdx tabIdx, List<MonoBehaviourEx> widgets)
        {
            //根据类型，创建对用的widget
            var data = DataMgr.Wrapper.SpecialShopHash.GetUnit(_tabNames[(int)tabIdx], false);

            ShopWidget shopWidget = null;
            if (null != data)
            {
                // Tabs with no SpecialShopHash entry, or with a type other than recharge or
                // weekly, get a plain ShopWidget.
                switch ((DataMgr.ShopType) data.tab_type)
                {
                    case DataMgr.ShopType.Shop_Type_Recharge:
                        shopWidget = Base.Widget<ShopWidget>.CreateDerived<RechargeShopWidget>("Trade/ShopWidget");
                        break;
                    case DataMgr.ShopType.Shop_Type_Weekly:
                        shopWidget = Base.Widget<ShopWidget>.CreateDerived<SurvivalShopWidget>("Trade/ShopWidget");
                        break;
                    default:
                        shopWidget = Base.Widget<ShopWidget>.Create("");
                        break;
                }
            }
            else
            {
                shopWidget = Base.Widget<ShopWidget>.Create("");
            }

            // SetMoney is passed down so the page can report its currency once it has loaded its
            // items.
            shopWidget.Init(_shopId, _tabNames[(int)tabIdx], SetMoney);
            widgets.Add(shopWidget);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            UIRoot.CloseJoystick(false);
        }
    }
}
