/*
 * Builds a repair panel for equipped items. Init walks the main role's equip bar and keeps each
 * item whose table durable value is non-zero. For each kept item it adds the repair price to a
 * running total and adds material grids under "need". OnRefresh then lays those ids, plus blank
 * padding cells, into a 5-by-5 scroll view that builds its cells lazily through EquipInit.
 * Toggling a cell's checkbox subtracts or re-adds that item's cost, and the repair button confirms
 * the total and sends the ids still selected. Set must run before any cost step, because
 * SetPayMoney, Consume and Minus all read the _equip, _fullInfo and _equipDurableData it loads.
 */
using System.Collections.Generic;
using System.Linq;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.UI;
using Lannono.DataMgr.Wrapper;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Culture.Item
{
    internal class EquipDurableWidget : Widget<EquipDurableWidget>
    {
        #region 绑定脚本的变量
        private Transform _content;
        private Transform _need;
        private Text _title;
        private Text _gold;
        private Text _text;
        private Button _repair;
        private Image _icon;
        private Button _close;
        private Toggle _check;
        #endregion

        #region 初始化需要的变量
        protected RectTransform _tfScrollView;
        protected ScrollViewEX _scrollViewEX;
        /// <summary>
        /// Ids still chosen for repair; an unchecked entry is set to 0 instead of removed, so each
        /// index keeps matching _durableGrids and the child order of _content.
        /// </summary>
        private List<ulong> _durableEquips;
        /// <summary>
        /// Last state passed to OnCheckClickEvent; starts true because every item Init adds begins
        /// selected.
        /// </summary>
        private bool _isCheck = true;
        /// <summary>
        /// Cell made by the latest EquipInit call; Init reads its IsSelect right after creating it.
        /// </summary>
        private DurableBagGridWidget _bagGrid;
        #endregion

        #region 修复需要的变量
        /// <summary>
        /// These four fields hold the item last passed to Set with a non-zero id; an id of 0 leaves
        /// them on the previous item.
        /// </summary>
        private EquipData _equip;
        private Logic.Culture.Equip _fullInfo;
        /// <summary>
        /// Running repair price for the ItemProp cost type; only SetPayMoney changes it.
        /// </summary>
        private int _payMoney;
        private EquipDurableData _equipDurableData;
        /// <summary>
        /// Data ids of materials that already have a grid under _need, so Consume adds to that grid
        /// instead of making a second one.
        /// </summary>
        private List<int> _grids;
        /// <summary>
        /// Every repairable id found by Init, in equip bar order; it is never zeroed, so a
        /// re-checked cell can recover its id from here.
        /// </summary>
        private List<ulong> _durableGrids;
        #endregion

        #region 显示字段
        public bool IsCheck
        {
            get { return _isCheck; }
            set { _isCheck = value; }
        }
        #endregion

        #region 组件初始化
        public override void Awake()
        {
            _content = transform.Find("bg/bg/ScrollView/Content");
            _need = transform.Find("need");

            _title = Utils.FindComponent<Text>(transform, "title/Text");
            _title.text = Language.GetStr("ui_bag_equip_durable");

            _text = Utils.FindComponent<Text>(transform, "text/Text");
            _text.text = Language.GetStr("ui_bag_equip_need_consume");

            _gold = Utils.FindComponent<Text>(transform, "consume/text");
            _icon = Utils.FindComponent<Image>(transform, "consume/icon");

            _repair = Utils.FindComponent<Button>(transform, "btn");
            _repair.transform.Find("Text").GetComponent<Text>().text = Language.GetStr("ui_bag_equip_repair");
            _repair.onClick.AddListener(OnClick);

            _close = Utils.FindComponent<Button>(transform, "close");
            _close.onClick.AddListener(() => { Destroy(gameObject); });

            _tfScrollView = transform.Find("bg/bg/ScrollView") as RectTransform;
            // The scroll view shows 5 by 5 cells and hands the cells it drops to
            // WidgetHotFixMgr.Instance.Destroy.
            _scrollViewEX = _tfScrollView.gameObject.AddComponent<ScrollViewEX>();
            _scrollViewEX.Init(_content as RectTransform, cellCountX: 5, cellCountY: 5,
            f1: WidgetHotFixMgr.Instance.Destroy);

            _payMoney = 0;
            // The lists are created here because Init adds to them and OnRefresh reads them, so
            // both must follow Awake.
            _durableEquips = new List<ulong>();
            _durableGrids = new List<ulong>();
            _grids = new List<int>();
        }
        #endregion

        #region 刷新
        protected override void OnRefresh()
        {
            base.OnRefresh();

            // Cells are filled in order: each repairable id first, then the blank slots counted
            // from how many ids there are; a blank slot uses id 0.
            int freeGridsNum = GetFreeGridsNum(_durableGrids.Count);

            int index = 0;
            foreach (var v in _durableGrids)
            {
                SetId(index++, v);
            }

            for (int i = 0; i < freeGridsNum; i++)
            {
                SetId(index++, 0);
            }

            _scrollViewEX.Refresh();

            _gold.text = _payMoney.ToString();
        }
        #endregion

        #region 计算空格子的数量
        private int GetFreeGridsNum(int nFillNum)
        {
            // With fewer than 10 ids the blanks pad the list to exactly 10 cells; from 10 on it
            // pads to the next multiple of 5 and adds one more row, e.g. 12 ids give 5 - 2 + 5 = 8
            // blanks for 20 cells, and 15 ids give 10 blanks for 25.
            if (nFillNum >= 10)
            {
                return 5 - (nFillNum % 5) + 5;
            }
            else
            {
                return 10 - nFillNum;
            }
        }
        #endregion

        #region 初始化
        public void Init()
        {
            var equipBarData = Helper.MainRole.EquipBar.GetValues();
            foreach (var v in equipBarData)
            {
                Set(v.equip_id);
                // For id 0 Set loads nothing, but the first test fails before the stale _equip
                // from the previous item is read.
                if (v.equip_id != 0 && _equip != null && _equip.durable != 0)
                {
                    _durableEquips.Add(v.equip_id);
                    _durableGrids.Add(v.equip_id);
                    EquipInit(v.equip_id);
                    // _bagGrid is the grid EquipInit just created for this item.
                    if (_bagGrid.IsSelect)
                    {
                        // Cost is added only for selected cells; the id was just added to
                        // _durableEquips, so EquipInit marks the cell selected.
                        SetPayMoney(isOn: true);
                    }
                    Consume(_equipDurableData);
                }
            }
        }
        #endregion

        #region 修复需要的消耗
        private void SetPayMoney(bool isOn)
        {
            // Only an ItemProp cost is priced into _payMoney: the price is the durable gap times
            // money.val, e.g. table durable 100, item durable 60 and val 2 add or remove 80. Other
            // cost types leave the total unchanged.
            if (_equipDurableData.money.type == (int)GenralType.ItemProp)
            {
                _icon.sprite = Utils.GetItemIconByDataId(_equipDurableData.money.param);
                if (isOn)
                {
                    _payMoney += (_equip.durable - _fullInfo.EquipSpecInfo.durable) * _equipDurableData.money.val;
                }
                else
                {
                    _payMoney -= (_equip.durable - _fullInfo.EquipSpecInfo.durable) * _equipDurableData.money.val;
                }
            }
        }
        #endregion

        #region 修复需要的材料
        private void Consume(EquipDurableData data)
        {
            // An item whose EquipSpecInfo.durable already equals the table value needs nothing, so
            // it adds no grid and no label update.
            if (_fullInfo.EquipSpecInfo.durable == _equip.durable)
            {
                return;
            }
            switch ((GenralType)data.money.type)
            {
                case GenralType.ItemProp:
                    // The money was already added by SetPayMoney; here the label is only redrawn.
                    _gold.text = _payMoney.ToString();
                    break;
                // The material count is the durable gap divided by money.val with integer
                // division, e.g. gap 40 and val 10 need 4, and a gap below val needs 0.
                case GenralType.ItemConsumable:
                    if (_need.childCount == 0)
                    {
                        GreateGrid(data);
                        _grids.Add(data.money.param);
                    }
                    else
                    {
                        // A material already listed gets this item's count added to its existing
                        // grid, matched by the grid's Id against money.param.
                        if (_grids.Contains(data.money.param))
                        {
                            for (int j = 0; j < _need.childCount; j++)
                            {
                                var bagWidget = _need.GetChild(j).GetComponent<ConsumeBagGridWidget>();
                                if ((long)bagWidget.Id == data.money.param)
                                {
                                    bagWidget.NeedCount += (_equip.durable - _fullInfo.EquipSpecInfo.durable) / data.money.val;
                                }
                            }
                        }
                        else
                        {
                            GreateGrid(data);
                            _grids.Add(data.money.param);
                        }
                    }
                    break;
            }
        }
        #endregion

        #region 生成所需的材料格子
        private void GreateGrid(EquipDurableData data)
        {
            // OwnedCount comes from Utils.GetItemCountByDataId for the same data id that NeedCount
            // refers to.
            int itemCount = Utils.GetItemCountByDataId(data.money.param, true);
            var grid = Widget<ConsumeBagGridWidget>.Create("Culture/Item/BagGridWidget");
            grid.Id = (ulong)data.money.param;
            grid.NeedCount = (_equip.durable - _fullInfo.EquipSpecInfo.durable) / data.money.val;
            grid.OwnedCount = itemCount;
            Utils.SetParent(_need, grid.transform);
        }
        #endregion

        #region 获得该装备格子
        private DurableBagGridWidget EquipInit(ulong id)
        {
            // Each call creates a new cell under _content and overwrites _bagGrid.
            _bagGrid = Widget<DurableBagGridWidget>.Create("Culture/Item/BagGridWidget");
            Utils.SetParent(_content, _bagGrid.transform);
            _bagGrid.Id = id;
            _bagGrid.IsCheckBox = true;
            // A cell starts selected only if its id is still in _durableEquips; an unchecked
            // item's entry there is 0, so a rebuilt cell for it comes up unselected.
            if (!_durableEquips.Contains(id))
            {
                _bagGrid.IsSelect = false;
            }
            else
            {
                _bagGrid.IsSelect = true;
            }
            _bagGrid.OnCheckClickEvent = OnCheckClickEvent;
            // Id 0 marks a blank padding cell, which gets no checkbox.
            if (id == 0)
            {
                _bagGrid.IsCheckBox = false;
            }
            return _bagGrid;
        }
        #endregion

        #region 滚动视图中设置id重新生成格子
        private void SetId(int nPos, ulong uId)
        {
            // The cell is not built here; ScrollViewEX calls back into EquipInit for this position
            // when it needs the cell.
            _scrollViewEX.InitCallBack(nPos, () =>
            {
                return EquipInit(uId);
            });
        }
        #endregion

        #region 确认修复
        private void OnClick()
        {
            // The prompt shows the running total. Only on accept is the request sent with
            // _durableEquips, which still holds 0 entries for unchecked items; a success message
            // is then shown and the panel destroyed.
            MessageBox.Open(Language.GetStr("ui_bag_equip_need_money") + ":" + _payMoney, (bool accept) =>
            {
                if (accept)
                {
                    MainRole.EquipBar.EquipDurableFixReq(_durableEquips);
                    EvtDispatcher.Dispatch(EventEnum.ErrorShow, Language.GetStr("ui_bag_equip_succeed"), 0ul);
                    DestroyMyself();
                }
            }, "确认", false, null);
        }
        #endregion

        #region 获得装备数据
        private void Set(ulong id)
        {
            if (id != 0)
            {
                // _equip and _equipDurableData come from data tables by the item's data id, and
                // _fullInfo comes from the role's own copy of the item; the gap between their
                // durable values drives every cost step.
                var equip = MainRole.Equips.Get(id).GetData();
                _equip = Wrapper.EquipHash.GetUnit(equip.id);
                _fullInfo = MainRole.Equips.Get(id, false);
                _equipDurableData = Wrapper.EquipDurableHash.GetUnit(_equip.id, true);
            }
        }
        #endregion

        #region 处理穿戴中装备的消耗和修复次数
        /// <summary>
        /// The toggle of every listed cell is re-read on each click, not just the clicked one.
        /// Child i of _content is taken to be item i of the lists, so the padding cells after the
        /// ids are never read.
        /// </summary>
        private void OnCheckClickEvent(bool bOn)
        {
            IsCheck = bOn;
            if (!bOn)
            {
                // When unchecking, each cell that is now off but still has an id loses its money
                // and materials and its entry becomes 0; Set runs first so the cost steps use that
                // item's data.
                if (_content.childCount != 0)
                {
                    for (int i = 0; i < _durableEquips.Count; ++i)
                    {
                        var isOn = Utils.FindComponent<Toggle>(_content.GetChild(i), "togCheck").isOn;
                        if (!isOn && _durableEquips[i] != 0)
                        {
                            Set(_durableEquips[i]);
                            SetPayMoney(false);
                            _durableEquips[i] = 0;
                            Minus(_equipDurableData);
                        }
                    }
                }
            }
            else
            {
                // When checking, each cell that is on but has a 0 entry gets its id back from
                // _durableGrids and its cost re-added.
                if (_content.childCount != 0)
                {
                    for (int i = 0; i < _durableGrids.Count; ++i)
                    {
                        var isOn = Utils.FindComponent<Toggle>(_content.GetChild(i), "togCheck").isOn;
                        if (_durableEquips[i] == 0 && isOn)
                        {
                            _durableEquips[i] = _durableGrids[i];
                            Set(_durableEquips[i]);
                            SetPayMoney(true);
                            Consume(_equipDurableData);
                        }
                    }
                }
            }
        }
        #endregion

        #region 处理未穿戴中装备的修复次数
        private void Minus(EquipDurableData data)
        {
            // Mirrors Consume and removes this item's share of the money or materials.
            if (_fullInfo.EquipSpecInfo.durable == _equip.durable)
            {
                return;
            }
            switch ((GenralType)data.money.type)
            {
                case GenralType.ItemProp:
                    _gold.text = _payMoney.ToString();
                    break;
                case GenralType.ItemConsumable:
                    if (_need.childCount == 0)
                    {
                        return;
                    }
                    if (_grids.Contains(data.money.param))
                    {
                        for (int j = 0; j < _need.childCount; j++)
                        {
                            var bagWidget = _need.GetChild(j).GetComponent<ConsumeBagGridWidget>();
                            if ((long)bagWidget.Id == data.money.param)
                            {
                                // When a material grid's need drops to 0 or less, the grid is
                                // destroyed and its id is dropped from _grids, so a later Consume
                                // builds a fresh grid.
                                if (bagWidget.NeedCount > 0)
                                {
                                    bagWidget.NeedCount -= (_equip.durable - _fullInfo.EquipSpecInfo.durable) / data.money.val;
                                    if (bagWidget.NeedCount <= 0)
                                    {
                                        Destroy(bagWidget.gameObject);
                                        _grids.Remove(data.money.param);
                                    }
                                }
                            }
                        }
                    }
                    break;
            }
        }
        #endregion
    }
}
