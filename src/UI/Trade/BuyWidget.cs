/*
 * Builds the market buy screen. At start it fills a menu of categories, keyed by display text:
 * equipment grouped by level, then tradable item classes split by their item tab, then an effect
 * class. It turns that menu into main and sub toggles. Picking a toggle stores the title and
 * requests the market list for that class. Each refresh then follows _showGoods: it draws either
 * category grids (wear positions, or item ids with listing counts) or the individual listings,
 * eight per page, with job, existence, level and price toggles. Clicking a category grid moves to
 * the listing view, and clicking a listing opens a buy dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lannono.UI.Base;
using UnityEngine.UI;
using UnityEngine;
using Lannono.DataMgr;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.UI.Common;
using Lannono.Base;
using Lannono.Proto.FM;
using Lannono.Proto.Com;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Trade
{
    public class BuyWidget : Widget<BuyWidget> 
    {
        /// <summary>
        /// Each menu entry stores one of these values: SGTWearPos for the equipment entries and
        /// SGTDataID for the item class and effect entries.
        /// </summary>
        enum ShowMode
        {
            SGTNone,
            SGTWearPos,   //类型页
            SGTDataID,    //道具页
            SGTEffect,    //附魔页
            SGTMax,
        }

        /// <summary>
        /// One menu entry, stored in Menus under its display text. mainType is the item classify.
        /// subType is the equipment level for equipment subs, or the number taken from item_tab for
        /// item subs, and 0 for main entries. subLang keeps the item_tab key that item subs match
        /// against.
        /// </summary>
        struct GoodsMenuType
        {
            public int mainType;
            public int subType;
            public string subLang;
            public ShowMode showMode;
            public bool bMain;
        }

        /// <summary>
        /// One category grid. data_id is a wear position for equipment groups or an item id
        /// otherwise. level is the equipment level, or -1 to mark an item group, which picks
        /// ItemGoodsTypeGridWidget over EquipGoodsTypeGridWidget.
        /// </summary>
        struct GoodsGroupType
        {
            public int data_id;
            public int data_count;
            public int level;
        }

        private Transform _tfContent;
        private Transform _tfRootSale;
        private Transform _tfPage;
        private Toggle _togMainTemplate;
        private Toggle _togSubTemplate;
        private Text _txtMainTitle;
        private Text _txtSubTitle;
        private Text _txtPage;
        private Text _txtHint;
        private Button _btnInc;
        private Button _btnDec;

        private Button _btnSearch;

        private Image _imgHint;

        private Toggle _togOrderByLevel;
        private Toggle _togOrderByPrice;
        private Toggle _togLimitJob;
        private Toggle _togExist;

        private VerticalLayoutGroup _layoutGroup;

        /// <summary>
        /// Chooses what OnRefresh draws: false draws the category grids, true draws the individual
        /// listings.
        /// </summary>
        private bool _showGoods = false;
        /// <summary>
        /// Wear position or item id of the last clicked category grid; ShowGoodsInfos filters
        /// listings by it, and OnTabChanged resets it to 0.
        /// </summary>
        private int _showId = 0;
        private int _searchId = 0;

        /// <summary>
        /// 1-based page number, reset to 1 whenever the list being paged changes; _pageMax is
        /// recomputed on every draw.
        /// </summary>
        int _pageIdx = 1;
        int _pageMax = 1;
        /// <summary>
        /// Display text of the selected menu entry, used as the key into Menus.
        /// </summary>
        string _curTitle = "";
        /// <summary>
        /// Pages are counted by rounding up, for example 17 entries give 17 / 8 = 2 plus 1 for the
        /// remainder, so 3 pages.
        /// </summary>
        const int GridsCountPerPage = 8;

        /// <summary>
        /// Every toggle CreateMenus made, main and sub, in layout order; OnTabChanged walks it to
        /// recolour labels and arrows.
        /// </summary>
        List<Toggle> _items = new List<Toggle>();
        /// <summary>
        /// Keyed by display text, so two entries can't share a label: Dictionary.Add throws on a
        /// duplicate key.
        /// </summary>
        Dictionary<string, GoodsMenuType> Menus = new Dictionary<string, GoodsMenuType>();

        /// <summary>
        /// Lists the market notification and response commands this widget registers for.
        /// </summary>
        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>() 
            {
                (int)CMDMARKET.NTF_INFO, 
                (int)CMDMARKET.NTF_STATE, 
                (int)CMDMARKET.NTF_PAGE_RESULT, 
                (int)CMDMARKET.RSP_SELL_GOODS, 
                (int)CMDMARKET.RSP_BUY_GOODS,
                (int)CMDMARKET.RSP_PAGE_INFOS
            });
        }

        /// <summary>
        /// A non-zero value switches to the listing view for that one item id. If the id is found
        /// in ItemHash, it also requests the market list for the item's classify. Setting 0 turns
        /// the listing view off, which OnTabChanged relies on to return to the category grids.
        /// </summary>
        public int SearchId
        {
            set
            {
                _searchId = value;
                _showGoods = _searchId != 0;
                var data = Wrapper.ItemHash.GetUnit(_searchId, false);
                if (data != null)
                {
                    Helper.MainRole.Market.ReqMarketList(data.classify, 0);
                }
            }
            get
            {
                return _searchId;
            }
        }

        /// <summary>
        /// Finds child nodes by fixed paths. The two toggle templates are hidden and only cloned
        /// later. The sub template loses its graphic and transition, so its selected look comes
        /// from its choose and nochoice children instead. Sort defaults are set here before any
        /// listener exists, so they trigger no refresh.
        /// </summary>
        public override void Awake()
        {
            _tfContent = Utils.FindComponent<Transform>(transform, @"bgGoodsList/element/ScrollView/Content");
            _tfRootSale = Utils.FindComponent<Transform>(transform, @"bgGoodsList/ScrollView/Viewport/Content");
            _tfPage = transform.Find(@"bgGoodsList/upDownPage");
            _tfPage.gameObject.SetActive(false);

            _togMainTemplate = Utils.FindComponent<Toggle>(transform, @"bgGoodsList/element/ScrollView/item1");
            _togMainTemplate.gameObject.SetActive(false);
            _togMainTemplate.isOn = false;
            _togSubTemplate = Utils.FindComponent<Toggle>(transform, @"bgGoodsList/element/ScrollView/item2");
            _togSubTemplate.gameObject.SetActive(false);
            _togSubTemplate.isOn = false;
            _togSubTemplate.graphic = null;
            _togSubTemplate.transition = Selectable.Transition.None;

            _txtMainTitle = Utils.FindComponent<Text>(transform, @"bgGoodsList/element/ScrollView/item1/Text");
            _txtSubTitle = Utils.FindComponent<Text>(transform, @"bgGoodsList/element/ScrollView/item1/Text");
            _txtPage = Utils.FindComponent<Text>(transform, @"bgGoodsList/upDownPage/txtValue");
            _txtHint = Utils.FindComponent<Text>(transform, @"bgGoodsList/imgHint/Text");
            _btnInc = Utils.FindComponent<Button>(transform, @"bgGoodsList/upDownPage/btnInc");
            _btnDec = Utils.FindComponent<Button>(transform, @"bgGoodsList/upDownPage/btnDec");
            _btnSearch = Utils.FindComponent<Button>(transform, @"bgGoodsList/btnSearch");
            _btnSearch.gameObject.SetActive(false);
            _imgHint = Utils.FindComponent<Image>(transform, @"bgGoodsList/imgHint");

            _togOrderByLevel = Utils.FindComponent<Toggle>(transform, @"bgGoodsList/SortTitleText/sort/toggleByLv");
            _togOrderByPrice = Utils.FindComponent<Toggle>(transform, @"bgGoodsList/SortTitleText/sort/toggleByPrice");
            _togLimitJob = Utils.FindComponent<Toggle>(transform, @"bgGoodsList/SortTitleText/sort/toggleByMyJob");
            _togExist = Utils.FindComponent<Toggle>(transform, @"bgGoodsList/SortTitleText/sort/togglExist");
            _togExist.isOn = true;
            _togOrderByLevel.isOn = false;
            _togLimitJob.isOn = false;
            _togOrderByPrice.isOn = true;
            _layoutGroup = _tfContent.GetComponent<VerticalLayoutGroup>();

            Utils.FindComponent<Text>(transform, @"bgGoodsList/txtTips").text = Wrapper.Language.GetStr("ui_marketbag_tips");

            // The hint starts hidden; Start then shows the prompt to pick a category.
            SetHint(false, "");
        }

        /// <summary>
        /// The image and text are toggled together, but the text changes only when shown, so hiding
        /// keeps the old text.
        /// </summary>
        void SetHint(bool bShow, string szHint = "")
        {
            _imgHint.gameObject.SetActive(bShow);
            _txtHint.gameObject.SetActive(bShow);
            if (bShow)
            {
                _txtHint.text = szHint;
            }
        }

        public override void Start()
        {
            base.Start();

            SetHint(true, Wrapper.Language.GetStr("ui_buy_text_clickclassify"));
            SetMenu();

            _btnInc.onClick.AddListener(() =>
            {
                SetPageIndex(true);
            });
            _btnDec.onClick.AddListener(() =>
            {
                SetPageIndex(false);
            });

            // Level and price sorting exclude each other. Turning one on sets the other's isOn to
            // false, which runs that toggle's own handler, so a switch causes two refreshes. Both
            // can also be off, and ShowGoodsInfos then sorts by sort_val.
            _togOrderByLevel.onValueChanged.AddListener((bool isOn) => 
            {
                if (isOn)
                {
                    _togOrderByPrice.isOn = !isOn;
                }
                OnClickFilter(isOn);
            });
            _togOrderByPrice.onValueChanged.AddListener((bool isOn) => 
            {
                if (isOn)
                {
                    _togOrderByLevel.isOn = !isOn;
                }
                OnClickFilter(isOn);
            });
            // The existence and job filters change how many entries there are, so paging restarts
            // at 1 rather than keeping an index that may exceed the new _pageMax.
            _togExist.onValueChanged.AddListener((bool isOn) =>
            {
                _pageIdx = 1;
                OnClickFilter(isOn);
            });
            _togLimitJob.onValueChanged.AddListener((bool isOn) =>
            {
                _pageIdx = 1;
                OnClickFilter(isOn);
            });

            _btnSearch.onClick.AddListener(OnClickSearch);

            // The same three handlers are removed in OnDestroy.
            EvtDispatcher.Register((int)EVENT.BUY_SEARCH, OnEvtMarketSearch);
            EvtDispatcher.Register((int)EVENT.BUY_RES, OnEvtMarketBuyRes);
            EvtDispatcher.Register((int)EVENT.MARKET_ALLINFO, OnEvtMarketGoodsRefresh);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            EvtDispatcher.Remove((int)EVENT.BUY_SEARCH, OnEvtMarketSearch);
            EvtDispatcher.Remove((int)EVENT.BUY_RES, OnEvtMarketBuyRes);
            EvtDispatcher.Remove((int)EVENT.MARKET_ALLINFO, OnEvtMarketGoodsRefresh);
        }

        /// <summary>
        /// Task items never get a menu entry. A repeated szMenuName makes Menus.Add throw.
        /// </summary>
        void AddMenu(string szMenuName, int mainType, int subType, string subLang, ShowMode showMode, bool bMain)
        {
            if (mainType == (int)PropClassify.Task) return;     //过滤任务道具

            GoodsMenuType item;
            item.mainType = mainType;
            item.subType = subType;
            item.subLang = subLang;
            item.showMode = showMode;
            item.bMain = bMain;
            Menus.Add(szMenuName, item);
        }

        /// <summary>
        /// Rebuilds the menu from Menus. It destroys the tracked toggles and every child of
        /// _tfContent, then adds each main entry followed by its sub entries (same mainType, not
        /// main). The names tog_{main}_{sub} and subtog_{main}_{sub} matter: ChangeMenu and
        /// HasActiveSubItems find sub toggles by them.
        /// </summary>
        void CreateMenus(string curTitle)
        {
            foreach (var v in _items)
            {
                Destroy(v);
            }
            _items.Clear();
            Utils.DestroyChilds(_tfContent);

            foreach (var mainMenu in from i in Menus where i.Value.bMain select i)
            {
                var mainTog = Instantiate(_togMainTemplate) as Toggle;
                mainTog.name = string.Format("tog_{0}_{1}", mainMenu.Value.mainType, mainMenu.Value.subType);
                Utils.FindComponent<Text>(mainTog.transform, @"Text").text = mainMenu.Key;
                Utils.SetParent(_tfContent, mainTog.transform);
                mainTog.gameObject.SetActive(true);
                // The lambda captures this iteration's mainMenu, so each toggle passes its own
                // title to OnTabChanged.
                mainTog.onValueChanged.AddListener((bool isOn) =>
                {
                    Widget<BuyWidget>.GetWidget().OnTabChanged(isOn, mainMenu.Key);
                });
                _items.Add(mainTog);

                if (HasSubItems(mainMenu.Key))
                {
                    // A main entry with subs shows the arrow container pointing down, meaning
                    // collapsed; one without subs hides the container.
                    SetArrowTag(mainTog, false, true);
                    foreach (var subMenu in from i in Menus where !i.Value.bMain && i.Value.mainType == mainMenu.Value.mainType select i)
                    {
                        var subTog = Instantiate(_togSubTemplate) as Toggle;
                        subTog.name = string.Format("subtog_{0}_{1}", subMenu.Value.mainType, subMenu.Value.subType);
                        Utils.FindComponent<Text>(subTog.transform, @"Text").text = subMenu.Key;
                        Utils.SetParent(_tfContent, subTog.transform);
                        // Sub toggles start hidden; ChangeMenu shows a group when its main toggle
                        // is chosen.
                        subTog.gameObject.SetActive(false);

                        // The sub template has no graphic, so these two children show the selected
                        // and unselected state, swapped in the listener below.
                        var choose = subTog.transform.Find("choose");
                        choose.gameObject.SetActive(false);
                        var nochoice = subTog.transform.Find("nochoice");
                        nochoice.gameObject.SetActive(true);

                        subTog.onValueChanged.AddListener((bool isOn) =>
                        {
                            choose.gameObject.SetActive(isOn);
                            nochoice.gameObject.SetActive(!isOn);
                            Widget<BuyWidget>.GetWidget().OnTabChanged(isOn, subMenu.Key);
                        });
                        _items.Add(subTog);
                    }
                }
                else
                {
                    SetArrowTag(mainTog, false, false);
                }
            }
        }

        //构建主副菜单树
        void SetMenu()
        {
            // Entries are added in this order: the equipment main entry, one sub per distinct
            // equipment level in ascending order with the level as subType, one main per tradable
            // classify that has an item tab, the tab subs, and finally the effect main entry.
            AddMenu(Utils.GetItemTypeName((int)PropClassify.PROPERTY), (int)PropClassify.PROPERTY, 0, "", ShowMode.SGTWearPos, true);

            var equips = from i in Wrapper.EquipHash.GetUnits() select i;
            var levels = from i in equips select i.level;
            var uniqLevels = from i in levels.Distinct() orderby i select i;
            foreach (var level in uniqLevels)
            {
                // The equipment level is filled into a localized format string to make the sub's
                // label.
                AddMenu(string.Format(Wrapper.Language.GetStr("ui_buy_text_equipclass"), level), (int)PropClassify.PROPERTY, level, "", ShowMode.SGTWearPos, false);
            }

            // Distinct compares the anonymous pairs by value, so each (classify, item_tab) pair
            // appears once even if many items share it.
            var strs1 = from i in Wrapper.ItemHash.GetUnits() where i.can_trade && !string.IsNullOrEmpty(i.item_tab) orderby i.classify select new { i.classify, i.item_tab };
            var uniq = from i in strs1.Distinct() select i;
            var uniqs = from i in uniq select i.classify;
            foreach (var classify in uniqs.Distinct())
            {
                AddMenu(Utils.GetItemTypeName(classify), classify, 0, "", ShowMode.SGTDataID, true);
            }

            foreach (var strs in uniq)
            {
                int subType = 0;
                // For a tab like "item_12", removing "item_" leaves "12", so subType is 12. Tabs
                // that don't parse, or parse to 0, get no sub entry, and a label already in Menus
                // is skipped.
                if (int.TryParse(strs.item_tab.Replace("item_", ""), out subType))
                {
                    var lang = Wrapper.Language.GetStr(strs.item_tab);
                    if (subType != 0 && !Menus.ContainsKey(lang))
                    {
                        // subLang keeps the raw tab key so ShowGoodsTypes can match items by tab
                        // and not by the localized label.
                        AddMenu(lang, strs.classify, subType, strs.item_tab, ShowMode.SGTDataID, false);
                    }
                }
            }

            AddMenu(Utils.GetItemTypeName((int)PropClassify.Effect), (int)PropClassify.Effect, 0, "", ShowMode.SGTDataID, true);

            CreateMenus(_curTitle);
        }

        void OnClickSearch()
        {
            // Opens the search widget. A BUY_SEARCH event carrying an int item id is handled by
            // OnEvtMarketSearch.
            Widget<SearchWidget>.Create("").SinkWidget(false);
        }

        void OnEvtMarketSearch(object param)
        {
            // The event parameter must be a boxed int, or the cast throws InvalidCastException.
            SearchId = (int)param;
        }

        void OnEvtMarketBuyRes(object param)
        {
            // After a successful purchase the listing view stays open and is redrawn from the
            // current sales data.
            PromptBoxMgr.Open(Wrapper.Language.GetStr("ui_buy_text_buysuccess"), 1);

            _showGoods = true;
            OnRefresh();
        }

        void OnEvtMarketGoodsRefresh(object param)
        {
            OnRefresh();
        }

        /// <summary>
        /// The toggle value isn't used; each filter toggle just redraws from the current toggle
        /// states.
        /// </summary>
        void OnClickFilter(bool arg0)
        {
            OnRefresh();
        }
        
        protected override void OnRefresh()
        {
            if (_showGoods)
            {
                ShowGoodsInfos();
            }
            else
            {
                ShowGoodsTypes();
            }
        }

        /// <summary>
        /// With no valid title it returns the default struct (mainType 0, subType 0), which
        /// ShowGoodsTypes treats as nothing selected.
        /// </summary>
        GoodsMenuType GetGoosType()
        {
            if (_curTitle != null && Menus.ContainsKey(_curTitle))
            {
                return Menus[_curTitle];
            }
            return new GoodsMenuType();
        }

        //显示商品列表
        void ShowGoodsTypes()
        {
            bool bShow = false;
            Utils.DestroyChilds(_tfRootSale);
            var goodsType = GetGoosType();

            List<GoodsGroupType> goodGroup = new List<GoodsGroupType>();
            if (goodsType.mainType == (int)PropClassify.PROPERTY && goodsType.subType != 0)
            {
                bShow = true;
                // The positions listed below are skipped and never get a category grid.
                for (EquipWearPos i = (EquipWearPos)0; i < EquipWearPos.Max; i++)
                {
                    switch (i)
                    {
                        case EquipWearPos.PosNone:
                        case EquipWearPos.PosHair:
                        case EquipWearPos.PosFace:
                        case EquipWearPos.PosGlasses:
                        case EquipWearPos.PosWing:
                        case EquipWearPos.PosTail:
                        case EquipWearPos.PosMount:
                        case EquipWearPos.PosHat:
                        case EquipWearPos.PosBack:
                        case EquipWearPos.PosSash:
                        case EquipWearPos.PosShoes:
                        case EquipWearPos.PosBoots:
                        case EquipWearPos.PosClothesSpacial:
                        case EquipWearPos.PosClothes:
                        case EquipWearPos.Max:
                            continue;
                    }
                    int nCount = 0;
                    if (Helper.MainRole.Market.AllSales != null && Helper.MainRole.Market.AllSales.infos != null)
                    {
                        foreach (var v in Helper.MainRole.Market.AllSales.infos)
                        {
                            var proud = Wrapper.EquipHash.GetUnit(v.item_info.data_id, false);
                            // A listing counts for this position when its equipment level equals
                            // the selected level and its wear_part contains the position.
                            if (proud != null && goodsType.subType == proud.level && proud.wear_part.Contains((int)i))
                            {
                                ++nCount;
                            }
                        }
                    }
                    // With the existence filter on, only positions with at least one listing are
                    // kept; with it off, empty positions still show with count 0.
                    if (!_togExist.isOn || nCount > 0)
                    {
                        goodGroup.Add(new GoodsGroupType() { data_id = (int)i, data_count = nCount, level = goodsType.subType });
                    }
                }
            }
            else if (goodsType.mainType == (int)PropClassify.Effect || (goodsType.mainType != 0 && goodsType.subType != 0))
            {
                bShow = true;
                // Equipment ids come first, then item ids whose tab matches subLang, each part
                // ordered by sort_val. Union drops repeated ids, and level -1 marks every result
                // as an item group.
                goodGroup = (
                        from i in Wrapper.EquipHash.GetUnits() 
                        where i.classify == goodsType.mainType && i.can_trade 
                        orderby i.sort_val select i.id
                        ).Union(
                        from i in Wrapper.ItemHash.GetUnits() 
                        where i.classify == goodsType.mainType && i.can_trade && i.item_tab == goodsType.subLang
                        orderby i.sort_val select i.id
                        ).Select(i => new GoodsGroupType() { data_id = i, data_count = GetGoodsCountByDataID(i) ,level = -1 }
                        ).ToList();

                if (_togExist.isOn)
                {
                    goodGroup = (from i in goodGroup where i.data_count > 0 select i).ToList();
                }
            }

            int cnt = goodGroup.Count();
            // With no groups cnt is 0, so _pageMax is 0 and the page bar is hidden below.
            _pageMax = cnt / GridsCountPerPage + (cnt % GridsCountPerPage == 0 ? 0 : 1);
            _txtPage.text = _pageIdx + "/" + _pageMax;
            int curIdx = 0;
            // For page 2, start is 8 and end is 16, so entries 8 through 15 are drawn and earlier
            // ones are only counted past.
            int start = (_pageIdx - 1) * GridsCountPerPage;
            int end = start + GridsCountPerPage;

            _tfPage.gameObject.SetActive(goodGroup.Count() != 0);
            foreach (var v in goodGroup)
            {
                if (curIdx < start)
                {
                    curIdx++;
                    continue;
                }
                if (curIdx >= end)
                {
                    break;
                }
                if (v.level == -1)
                {
                    var grid = Widget<ItemGoodsTypeGridWidget>.Create(@"Trade/GoodsTypeGridWidget");
                    grid.Id = v.data_id;
                    grid.Count = v.data_count;
                    Utils.SetParent(_tfRootSale, grid.transform);
                    grid.OnClickEvent = OnClickItemGoodsTypeGrid;
                }
                else
                {
                    var grid = Widget<EquipGoodsTypeGridWidget>.Create(@"Trade/GoodsTypeGridWidget");
                    grid.Id = v.data_id;
                    grid.Count = v.data_count;
                    grid.Level = v.level;
                    Utils.SetParent(_tfRootSale, grid.transform);
                    grid.OnClickEvent = OnClickEquipGoodsTypeGrid;
                }
                curIdx++;
            }
            // An empty selected category says it has no goods; with nothing selected the hint asks
            // for a category click.
            if (bShow)
            {
                SetHint(goodGroup.Count() == 0, Wrapper.Language.GetStr("ui_buy_text_noclassifycommodity"));
            }
            else
            {
                SetHint(goodGroup.Count() == 0, Wrapper.Language.GetStr("ui_buy_text_clickclassify"));
            }
        }

        //获取某ID道具的总数
        int GetGoodsCountByDataID(int data_id)
        {
            int nCount = 0;
            if (Helper.MainRole.Market.AllSales != null && Helper.MainRole.Market.AllSales.infos != null)
            {
                foreach (var v in Helper.MainRole.Market.AllSales.infos)
                {
                    var proud = Wrapper.ItemHash.GetUnit(v.item_info.data_id, true);
                    if (proud != null && proud.id == data_id) nCount += v.item_info.overlap_count;
                }
            }
            return nCount;
        }

        //请求商品信息
        void OnClickItemGoodsTypeGrid(ItemGoodsTypeGridWidget grid)
        {
            if (grid == null || grid.Id == 0)
            {
                return;
            }
            _showGoods = true;
            _showId = grid.Id;
            _pageIdx = 1;
            _pageMax = 1;
            _togOrderByLevel.gameObject.SetActive(false);
            _togOrderByPrice.gameObject.SetActive(true);
            _togExist.gameObject.SetActive(false);
            _togLimitJob.gameObject.SetActive(true);
            OnRefresh();
        }

        //请求商品信息
        void OnClickEquipGoodsTypeGrid(EquipGoodsTypeGridWidget grid)
        {
            if (grid == null || grid.Id == 0 || grid.Level == 0)
            {
                return;
            }
            _showGoods = true;
            _showId = grid.Id;
            _pageIdx = 1;
            _pageMax = 1;
            _togOrderByLevel.gameObject.SetActive(true);
            _togOrderByPrice.gameObject.SetActive(true);
            _togExist.gameObject.SetActive(false);
            _togLimitJob.gameObject.SetActive(true);
            OnRefresh();
        }
        
        //按标签显示商品
        public void OnTabChanged(bool isOn, string title)
        {
            _showId = 0;
            SearchId = 0;
            if (!isOn)
            {
                return;
            }
            _curTitle = title;
            _pageIdx = 1;
            _togOrderByLevel.gameObject.SetActive(false);
            _togOrderByPrice.gameObject.SetActive(false);
            _togLimitJob.gameObject.SetActive(false);
            _togExist.gameObject.SetActive(true);
            if (title != null && Menus.ContainsKey(title))
            {
                Helper.MainRole.Market.ReqMarketList(Menus[title].mainType, 0);
            }

            // A sub entry only changes label colours: the selected title turns yellow and every
            // other label half-transparent white.
            if (title != null && Menus.ContainsKey(title) && !Menus[title].bMain)
            {
                foreach (var v in _items)
                {
                    var tag = Utils.FindComponent<Text>(v.transform, @"Text");
                    tag.color = tag.text == title ? Color.yellow : new Color(1, 1, 1, 0.5f);
                }
            }
            else
            {
                // A main entry opens or closes its sub group. Each main arrow then points up when
                // its group is visible.
                ChangeMenu(title, true);
                foreach (var v in _items)
                {
                    string str = Utils.FindComponent<Text>(v.transform, @"Text").text;
                    if (HasSubItems(str))
                    {
                        SetArrowTag(v, HasActiveSubItems(str), true);
                    }
                }
            }
        }

        /// <summary>
        /// For a main entry, each sub toggle of that class flips its visibility and every other
        /// class's subs are hidden, so at most one group stays open. Sub label colours are redone
        /// from their isOn state. Sub titles and unknown titles change nothing but the spacing.
        /// </summary>
        void ChangeMenu(string curTitle, bool bShow)
        {
            _layoutGroup.spacing = 4;
            if (curTitle == null || !Menus.ContainsKey(curTitle))
            {
                return;
            }
            var goodsType = Menus[curTitle];
            if (goodsType.bMain)
            {
                foreach (var v in from i in Menus.Values where !i.bMain select i)
                {
                    var name = string.Format("subtog_{0}_{1}", v.mainType, v.subType);
                    var tmToggle = Utils.FindComponent<Toggle>(_tfContent, name);
                    if (tmToggle != null)
                    {
                        if (v.mainType == goodsType.mainType)
                        {
                            tmToggle.gameObject.SetActive(!tmToggle.isActiveAndEnabled);
                        }
                        else
                        {
                            tmToggle.gameObject.SetActive(false);
                        }
                        var tag = Utils.FindComponent<Text>(tmToggle.transform, @"Text");
                        tag.color = tmToggle.isOn ? Color.yellow : new Color(1, 1, 1, 0.5f);
                    }
                }
            }
            _layoutGroup.spacing = 5;
        }

        /// <summary>
        /// bUp picks which of the two arrow images shows; bShowTag shows or hides their imgBg
        /// container.
        /// </summary>
        void SetArrowTag(Toggle tog, bool bUp, bool bShowTag = false)
        {
            if (tog != null)
            {
                var tag = tog.transform.Find("imgBg");
                var up = Utils.FindComponent<Image>(tog.transform, @"imgBg/imgTagUp");
                var down = Utils.FindComponent<Image>(tog.transform, @"imgBg/imgTagDown");
                up.gameObject.SetActive(bUp);
                down.gameObject.SetActive(!bUp);

                tag.gameObject.SetActive(bShowTag);
            }
        }

        /// <summary>
        /// True only for a main entry that has at least one non-main entry of the same mainType;
        /// sub titles and unknown titles give false.
        /// </summary>
        bool HasSubItems(string szMainTitle)
        {
            if (Menus.ContainsKey(szMainTitle) && Menus[szMainTitle].bMain)
            {
                foreach (var v in Menus)
                {
                    if (Menus[szMainTitle].mainType == v.Value.mainType && !v.Value.bMain)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Checks only the first sub entry of the class. This works because ChangeMenu shows or
        /// hides a whole group at once. With no sub entries the default struct gives the name
        /// subtog_0_0.
        /// </summary>
        bool HasActiveSubItems(string szMainTitle)
        {
            if (szMainTitle != null && Menus.ContainsKey(szMainTitle) && Menus[szMainTitle].bMain)
            {
                var enable = from i in Menus.Values where !i.bMain && i.mainType == Menus[szMainTitle].mainType select i;
                var v = enable.FirstOrDefault();
                var name = string.Format("subtog_{0}_{1}", v.mainType, v.subType);
                var tmToggle = Utils.FindComponent<Toggle>(_tfContent, name);
                return (tmToggle != null && tmToggle.isActiveAndEnabled);
            }
            return false;
        }

        //设置购买页商品
        void SetPageIndex(bool bInc, int nDelta = 1)
        {
            int nOldIndex = _pageIdx;
            if (bInc)
            {
                if (_pageMax >= _pageIdx + nDelta)
                {
                    _pageIdx += nDelta;
                }
            }
            else
            {
                if (_pageIdx > nDelta)
                {
                    _pageIdx -= nDelta;
                }
            }
            if (nOldIndex != _pageIdx)
            {
                OnRefresh();
            }
        }

        /// <summary>
        /// Hides the pager and shows the no-goods hint when no listings exist. A search keeps only
        /// listings with the searched id and skips every other filter and sort. Otherwise listings
        /// are kept by classify, then by level and wear position for equipment or by _showId for
        /// items. The job filter applies next, then one sort.
        /// </summary>
        void ShowGoodsInfos()
        {
            var goodsType = GetGoosType();
            Utils.DestroyChilds(_tfRootSale);
            if (Helper.MainRole.Market.AllSales == null || Helper.MainRole.Market.AllSales.infos.Count == 0)
            {
                _tfPage.gameObject.SetActive(false);
                SetHint(true, Wrapper.Language.GetStr("ui_buy_text_nocommodity"));
                return;
            }
            var goodInfos = Helper.MainRole.Market.AllSales.infos;
            if (SearchId != 0)
            {
                goodInfos = (from i in goodInfos where i.item_info.data_id == SearchId select i).ToList();
            }
            else
            {
                goodInfos = (from i in goodInfos where (PropClassify)Utils.GetItemClassify(i.item_info.data_id) == (PropClassify)goodsType.mainType select i).ToList();
                if (goodsType.mainType == (int)PropClassify.PROPERTY)
                {
                    goodInfos = (from i in goodInfos where (int)Wrapper.EquipHash.GetUnit(i.item_info.data_id, true).level == goodsType.subType && Wrapper.EquipHash.GetUnit(i.item_info.data_id, true).wear_part.Contains(_showId) select i).ToList();
                }
                else
                {
                    goodInfos = (from i in goodInfos where i.item_info.data_id == _showId select i).ToList();
                }

                if (_togLimitJob.isOn)
                {
                    goodInfos = (from i in goodInfos where !Utils.IsJobLimitByDataId(i.item_info.data_id) select i).ToList();
                }

                if (_togOrderByLevel.isOn)
                {
                    // Level sort keeps only listings with equip_info and orders them by strength
                    // level, highest first. For other classes it leaves the order as filtered.
                    if (goodsType.mainType == (int)PropClassify.PROPERTY || goodsType.mainType == (int)PropClassify.Effect)
                    {
                        var temp = (from i in goodInfos where i.equip_info != null select i);
                        goodInfos = temp.OrderByDescending(i => i.equip_info.strength_level).ToList();
                    }
                }
                else if (_togOrderByPrice.isOn)
                {
                    // Price sort is ascending by price.m_val; with both sorts off, the item
                    // table's sort_val decides the order.
                    goodInfos = (from i in goodInfos orderby i.price.m_val select i).ToList();
                }
                else
                {
                    goodInfos = (from i in goodInfos orderby Wrapper.ItemHash.GetUnit(i.item_info.data_id, true).sort_val select i).ToList();
                }

            }

            int cnt = goodInfos.Count();
            _pageMax = cnt / GridsCountPerPage + (cnt % GridsCountPerPage == 0 ? 0 : 1);
            _txtPage.text = _pageIdx + "/" + _pageMax;
            int curIdx = 0;
            int start = (_pageIdx - 1) * GridsCountPerPage;
            int end = start + GridsCountPerPage;

            _tfPage.gameObject.SetActive(goodInfos.Count() != 0);
            // The hint appears only when filtering left nothing, in which case the pager is hidden
            // as well.
            SetHint(goodInfos.Count() == 0, Wrapper.Language.GetStr("ui_buy_text_nocommodity"));
            foreach (var exchangeInfo in goodInfos)
            {
                if (curIdx < start)
                {
                    curIdx++;
                    continue;
                }
                if (curIdx >= end)
                {
                    break;
                }
                if (curIdx > Helper.MainRole.Market.AllSales.infos.Count)
                {
                    return;
                }
                var grid = Widget<BuyGoodsInfoGridWidget>.Create(@"Trade/GoodsInfoGridWidget");
                grid.GoodsInfo = exchangeInfo;
                Utils.SetParent(_tfRootSale, grid.transform);
                grid.OnClickEvent = OnClickGoodsGrid;
                curIdx++;
            }
        }
        /// <summary>
        /// The listing grids are cleared first, so even a null argument leaves the list empty. An
        /// id found in EquipHash opens the equipment buy dialog, and any other id opens the item
        /// buy dialog.
        /// </summary>
        void OnClickGoodsGrid(ExchangeInfo arg)
        {
            Utils.DestroyChilds(_tfRootSale);
            if (arg == null) return;
            if (Wrapper.EquipHash.GetUnit(arg.item_info.data_id, false) != null)
            {
                var widget = Widget<BuyEquipGoodsActWidget>.Create(@"Trade/GoodsActWidget");
                widget.GoodsInfo = arg;
                widget.SinkWidget(false);
            }else{
                var widget = Widget<BuyItemGoodsActWidget>.Create(@"Trade/GoodsActWidget");
                widget.GoodsInfo = arg;
                widget.SinkWidget(false);
            }
        }
    }
}
