/*
 * Shows the decomposition preview for the selected equipment or item stack and sends decompose
 * requests, one good at a time. Setting Id or enabling the panel calls SetBaseInfo, which rebuilds
 * the name, the limits, the refine slots, the gain grid and the money cost for that id. A click
 * sends one request right away, or, when several goods are queued in _needDecomposeGoods, opens
 * the wait widget. In that case a repeating timer sends the head of _needDecomposeGoodIDs each
 * time the previous response has cleared the _decomposeSucceed flag. Each response removes the
 * head from the queue and tells listeners through MN_Culture_DecomposeInit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Culture.Item;
using Herm;
using UnityEngine;
using UnityEngine.UI;
using Utils = Lannono.UI.Base.Utils;
using Language = Lannono.DataMgr.Wrapper.Language;

namespace Lannono.UI.Culture.Equip
{
    public class DeComposePanelWidget : Widget<DeComposePanelWidget>
    {
        private Text _spaceName1;
        private Text _spaceName2;
        private Text _name;
        private Text _jobLimitCap;
        private Text _jobLimitVal;
        private Text _partLimitCap;
        private Text _partLimitVal;
        private Text _txtCostTip;
        private Text _txtGetTip;
        private Text _txtOptNum;
        private Button _btnDecompose;
        private Image _bg;
        private Transform _tfDestItem;
        private Transform _tfAwardItems;
        private Transform _tfRefineTitle;
        private Transform _tfRefineItems;
        private Transform _tfNeedMoney;
        /// <summary>
        /// Gains shown in the award grid, rebuilt on every SetBaseInfo call: refine products first,
        /// then drop-table entries not already listed, then any retItems passed in.
        /// </summary>
        private List<TypeParamVal> _gainItems = new List<TypeParamVal>();
        private Transform _tfUpDown;
        private MinMaxUpDownWidget ud;

        /// <summary>
        /// Sum of the refine decomposition costs of every matched refine slot; the cost widget is
        /// shown only when this is above zero.
        /// </summary>
        private long _needMoneyNum;
        private int _needMoneyType;
        public ulong _id;

        /// <summary>
        /// The award grid always gets exactly this many slots, padded with empty entries, so gains
        /// past the tenth are not displayed.
        /// </summary>
        private const int MaxDropGridsNum = 10;
        
        private DecomposeWaitWidget _decomposeWaitWidget;
        /// <summary>
        /// Repeating timer that drives batch decomposition; it sends nothing while the wait widget
        /// is hidden.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Gate between batch requests: TimerUpdate sends only when this is true and clears it, and
        /// a successful response in batch mode sets it again, so at most one request is
        /// outstanding.
        /// </summary>
        private bool _decomposeSucceed;
        public bool _isOnly;//用来判定单件分解 ui，由于两个分解ui 共用 此脚本，靠变量来判断

        /// <summary>
        /// Assigning an id redraws the whole panel at once through SetBaseInfo.
        /// </summary>
        public ulong Id
        {
            get => _id;
            set
            {
                _id = value;
                SetBaseInfo();
            }
        }

        public MinMaxUpDownWidget Ud
        {
            get => ud;
            set => ud = value;
        }

        
        /// <summary>
        /// Pending goods mapped from id to the count to decompose; its key set must stay in step
        /// with _needDecomposeGoodIDs, which fixes the sending order.
        /// </summary>
        public Dictionary<ulong,int> _needDecomposeGoods = null;
        /// <summary>
        /// Send order of the pending goods; index 0 is always the one being requested and is
        /// removed when its response arrives.
        /// </summary>
        public List<ulong> _needDecomposeGoodIDs = null;
        /// <summary>
        /// Ids that receive MN_Culture_DecomposeInit on the next response or on InitContainer,
        /// after which the list is emptied.
        /// </summary>
        public List<ulong> _modifiedID = null;


        public override void Awake()
        {
            _spaceName1 = Utils.FindComponent<Text>(transform, "bg/TitleAndLine1/Text");
            _spaceName2 = Utils.FindComponent<Text>(transform, "bg/TitleAndLine2/Text");
            _txtOptNum = Utils.FindComponent<Text>(transform, "bg/txtNum");
            _tfUpDown = transform.Find("bg/txtNum/UpDownPos");
            _name = Utils.FindComponent<Text>(transform, "bg/itemName");
            _jobLimitCap = Utils.FindComponent<Text>(transform, "bg/JobLimit");
            _jobLimitVal = Utils.FindComponent<Text>(transform, "bg/JobLimit/content");
            _partLimitCap = Utils.FindComponent<Text>(transform, "bg/PartLimit");
            _partLimitVal = Utils.FindComponent<Text>(transform, "bg/PartLimit/content");
            _bg = Utils.FindComponent<Image>(transform, "bg");
            _btnDecompose = Utils.FindComponent<Button>(transform, "bg/btnUse");
            _tfDestItem = transform.Find("bg/EquipPos");
            _tfAwardItems = transform.Find("bg/RefineItemPos1");
            _tfRefineTitle = transform.Find("bg/RefinePos/title");
            _tfRefineItems = transform.Find("bg/RefinePos/refine");
            _tfNeedMoney = transform.Find("bg/NeedMoneyPos");
            _txtCostTip = Utils.FindComponent<Text>(transform, "bg/txtCostTip");
            _txtGetTip = Utils.FindComponent<Text>(transform, "bg/txtGetTip");

            _txtOptNum.gameObject.SetActive(false);

            // The count selector starts fixed at 1..1; SetBaseInfo widens its maximum to the stack
            // size only for items.
            Ud = Widget<MinMaxUpDownWidget>.Create("Common/UpDownWidget");
            Ud.OnValueChanged = OnUpDownValueChanged;
            Ud.MaxNum = 1;
            Ud.MinNum = 1;
            Ud.NowNum = 1;
            Utils.SetParent(_tfUpDown, Ud.transform);


           
            _needDecomposeGoods = new Dictionary<ulong, int>();
            _needDecomposeGoodIDs = new List<ulong>();
            // Created once for the widget's lifetime; TimerUpdate decides on each tick whether a
            // request goes out.
            _timer = Helper.TimerHeap.CreateTimer(750, TimerUpdate, null, true);
            _decomposeSucceed = true;
            _isOnly = true;
            _modifiedID = new List<ulong>();
        }

        public override void OnEnable()
        {
            // Redraw on each enable so the preview matches the current bag contents for the stored
            // id.
            SetBaseInfo();
        }

        public override void Start()
        {
            base.Start();
            this.Channel.Register(MsgID.MSG_DECOMPOSE_ITEM_RES, OnDecomposeItemRes);
            _btnDecompose.onClick.AddListener(OnClickDecompose);
            EvtDispatcher.Register((int)MessageName.MN_Culture_ChangeDeComposeType, OnChangeDeComposeType);
            _txtOptNum.gameObject.SetActive(false);

            _spaceName1.text = Language.GetStr("ui_decompose_refine");
            _spaceName2.text = Language.GetStr("ui_decompose_gains");

            // The wait widget sits on the top canvas and stays hidden until a batch of more than
            // one good starts.
            _decomposeWaitWidget = Widget<DecomposeWaitWidget>.Create("");
            _decomposeWaitWidget.transform.IsTopCanvasWidget();
            _decomposeWaitWidget.gameObject.SetActive(false);
        }

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int> {MsgID.MSG_DECOMPOSE_ITEM_RES,});
        }

        /// <summary>
        /// True only when the good is queued for decomposition; the stored count is not checked.
        /// </summary>
        public bool DescomposeListIsContainGood(ulong goodID)
        {
            if (!_needDecomposeGoods.ContainsKey(goodID))
                return false;
            return true;
        }

        private void OnDecomposeItemRes(MsgBody mb, int extId)
        {
            var rs = ProtoBuf.Extensible.GetValue<DecomposeItemRes>(mb, extId);
            if (rs == null)
                return;
       
            // Dispatches for each modified id and removes it; the i-- keeps the index on the
            // element that shifted down, so the list ends empty.
            for (int i = 0; i < _modifiedID.Count; i++)
            { 
                EvtDispatcher.Dispatch((int)MessageName.MN_Culture_DecomposeInit, _modifiedID[i]);
                _modifiedID.RemoveAt(i);
                i--;
            }
            
            // An empty item list counts as failure: an error popup is shown and the queue is left
            // as it was, and in batch mode the wait widget is hidden, which stops the timer from
            // sending more.
            if (rs.items.Count == 0)
            {
                if (!_isOnly)
                {
                    _decomposeWaitWidget.gameObject.SetActive(false);
                }
                EvtDispatcher.Dispatch((int)MessageName.MN_CommonPopInfo, ErrorCode.ERR_SYSTEM);
                return;
            }

            
            
            // The head of the queue is the good that was just requested, so it is reported and
            // dropped from both the dictionary and the order list.
            EvtDispatcher.Dispatch((int)MessageName.MN_Culture_DecomposeInit,_needDecomposeGoodIDs[0]);
            _needDecomposeGoods.Remove(_needDecomposeGoodIDs[0]);
            _needDecomposeGoodIDs.RemoveAt(0);
            // Queue empty: close the wait widget, reset the containers, and set Id to 0, which
            // redraws the panel in its no-selection state.
            if (_needDecomposeGoods.Count < 1)
            {
                _decomposeWaitWidget.gameObject.SetActive(false);
                InitContainer();
                Id = 0;
                return;
            }

            // More goods remain in batch mode: show the remaining count and re-arm the gate so the
            // next timer tick sends the new head.
            if (!_isOnly)
            {
                _decomposeWaitWidget.TipsRefresh(_needDecomposeGoods.Count);
                _decomposeSucceed = true;
            }
        }

        private void TimerUpdate(object obj)
        {
            if (gameObject == null || _decomposeWaitWidget == null)
                return;
            
            // Batch sending only runs while the wait widget is visible; cancelling it hides it and
            // so stops the loop.
            if (!_decomposeWaitWidget.gameObject.activeSelf)
                return;

            if (_decomposeSucceed == false)
                return;
            _decomposeSucceed = false;
            // Sends the head of the queue with its stored count; the response handler pops it.
            SendDecomposeReq(_needDecomposeGoodIDs[0],_needDecomposeGoods[_needDecomposeGoodIDs[0]]);
            
        }

        private void OnUpDownValueChanged(int obj)
        {
            // With no selection (id 0) the change is ignored; otherwise the new count is stored if
            // the good is queued, and the refresh event carries the new count either way.
            if (_id != 0)
            {
                if (_needDecomposeGoods.ContainsKey(_id))
                {
                    _needDecomposeGoods[_id] = obj;
                }
                EvtDispatcher.Dispatch((int)MessageName.MN_Culture_RefreshDecomposeGoodsShow,obj);
            }
        }

        private void ReqDecomposeItem(ulong id, int count)
        {
            // Wraps one id and count into the request message that the main role's item module
            // sends.
            IdCount idCount = new IdCount();
            idCount.id = id;
            idCount.count = count;

            MainRole.Items.ReqDecomposeItem(idCount);
        }

        /// <summary>
        /// Chooses one of three branches by looking the id up first among equipment, then among bag
        /// items, and otherwise treats it as no selection. Each branch sets dropId, the bind flag
        /// and the count selector, and the shared tail then builds the gain grid and the cost
        /// widget. retItems, when given, are appended after the drop-table gains.
        /// </summary>
        public void SetBaseInfo(List<TypeParamVal> retItems = null)
        {
            int dropId = 0;
            bool isBind = false;
            Utils.DestroyChilds(_tfDestItem);

            var ddGrid = Widget<SmithingDestGridWidget>.Create("Culture/Item/BagGridWidget");
            ddGrid.Id = Id;
            Utils.SetParent(_tfDestItem, ddGrid.transform);

            //这个是新需要的解析消耗
            _needMoneyType = 0;
            _needMoneyNum = 0;
            
            _gainItems.Clear();
            // Equipment branch: the button uses the normal sprite and the count is fixed at 1,
            // since one equipment piece is decomposed at a time.
            if (Helper.MainRole.Equips.Gets().ContainsKey(this.Id))
            {
                SetBtnGray(_btnDecompose, false);
                Logic.Culture.Equip equip = Helper.MainRole.Equips.Get(this.Id);
                isBind = equip.ItemInfo.is_bind;
                _name.text = equip.GetName();
                _jobLimitVal.text = Utils.GetClassesName(equip.GetEquipData().classes_limit);
                if (Utils.IsJobLimitByJob(equip.GetEquipData().classes_limit))
                {
                    _jobLimitVal.color = Color.red;
                }

                _partLimitVal.text =string.Format(Language.GetStr("ui_tips_part"),equip.GetEquipData().level, string.Format(DataMgr.Wrapper.Language.GetStr(
                    "ui_font_color_Defult"),Utils.GetWearPosName(equip.GetEquipData().wear_part[0])));
         
                
                //获得精炼分解信息
                _spaceName1.text = Language.GetStr("ui_decompose_refine");
                _txtOptNum.gameObject.SetActive(false);
                Ud.MaxNum = 1;
                Ud.NowNum = 1;
                dropId = equip.GetData(true).resolve_drop_id;

                foreach (var refine in equip.EquipSpecInfo.refine_infos)
                {
                    // Takes the first table row whose refine id and level match this slot and
                    // whose equip_levels contain the equipment's level; slots without a matching
                    // row add no cost or products.
                    RefineDecomposeData re = RefineDecomposeHash.GetUnits().Where(e =>
                    {
                        bool flag = e.refine_id == refine.data_id
                                    && e.refine_level ==
                                    refine.level
                                    && e.equip_levels.Contains(equip.GetEquipData().level);
                        return flag;
                    }).FirstOrDefault();
                    
                    //有装备分解消耗。
                    if(re != null)
                    {
                        // The money type is overwritten by each match, so the last matched slot
                        // decides it, while the amounts add up; for example two matched slots
                        // costing 100 and 50 give _needMoneyNum 150.
                        _needMoneyType = re.cost_money.type;
                        _needMoneyNum += re.cost_money.val;

                        List<DataIdCount> temp = null;
                        // Picks the product list by the number of refined slots: with 2 refines
                        // and refine_count_cond 3 the first productions are used, and with 3 or
                        // more the second.
                        if (equip.EquipSpecInfo.refine_infos.Count < re.refine_count_cond)
                        {
                            temp = re.first_productions;
                        }
                        else
                        {
                            temp = re.second_productions;
                        }

                        foreach (var good in temp)
                        {
                            // Convert.ToInt32 turns the bind flag into 1 for bound and 0 for
                            // unbound, carried in the type field of each gain.
                            TypeParamVal val = new TypeParamVal
                            {
                                type = Convert.ToInt32(isBind),
                                param = good.data_id,
                                val = good.count
                            };
                            _gainItems.Add(val);
                        }
                    }
                }

                // The title and slot lines are plain GameObjects with Text added by AddText, so
                // old children are destroyed before each rebuild.
                Utils.DestroyChilds(_tfRefineTitle);
                //已精炼数量和可精炼槽数量
                GameObject refineInfoGo = new GameObject("RefineInfo");
                Utils.SetParent(_tfRefineTitle,refineInfoGo.transform);
                string str = string.Format((Language.GetStr("ui_font_color_Defult")),Language.GetStr("ui_tips_refine"));
                AddText(refineInfoGo, str);

                //精炼宝石情况 
                int maxRefine = equip.GetEquipData().max_refine_num;
                Utils.DestroyChilds(_tfRefineItems);
                // One line per refine slot up to max_refine_num: filled slots show the refine
                // name, and the rest show the "not active" text in brown.
                for (int i = 0;  i < maxRefine ; i++)
                {
                    str = string.Format((Language.GetStr("ui_font_color_Brown")),Language.GetStr("ui_tips_refine_notactive"));
                    if (i + 1 <= equip.EquipSpecInfo.refine_infos.Count)
                    {
                        str = Utils.GetRefineName(equip.EquipSpecInfo.refine_infos[i].data_id,
                            equip.EquipSpecInfo.refine_infos[i].level);                        
                    }
                    
                
                    GameObject refinesGo = new GameObject("refine_" + i);
                    Utils.SetParent(_tfRefineItems, refinesGo.transform);
                    AddText(refinesGo, str);
                }
            }
            else if (Helper.MainRole.Items.Gets().ContainsKey(this.Id))
            {
                SetBtnGray(_btnDecompose, false);
                Logic.Culture.Item item = Helper.MainRole.Items.Get(this.Id);
                isBind = item.ItemInfo.is_bind;
                _name.text = item.GetName();
                _jobLimitVal.text = Utils.GetClassesName(item.GetData(true).classes_limit);
                if (Utils.IsJobLimitByJob(item.GetData(true).classes_limit))
                {
                    _jobLimitVal.color = Color.red;
                }
                
                _partLimitVal.text = Utils.GetItemTypeName(item.GetData(true).classify);
                //分解物品没有精炼分解
                Utils.DestroyChilds(_tfRefineTitle);
                Utils.DestroyChilds(_tfRefineItems);
                _spaceName1.text = Language.GetStr("ui_decompose_config");

                dropId = item.GetData(true).resolve_drop_id;
                _txtOptNum.gameObject.SetActive(true);
                Ud.MaxNum = item.ItemInfo.overlap_count;
                Ud.NowNum = item.ItemInfo.overlap_count;
            }
            else
            {
                SetBtnGray(_btnDecompose, true);
                _name.text = string.Format(Language.GetStr("ui_font_color_Blue"), Language.GetStr("ui_decompose_select"));
                _jobLimitVal.text = "";
                _partLimitVal.text = "";
                _txtOptNum.gameObject.SetActive(false);
                _spaceName1.text = Language.GetStr("ui_decompose_config");
                Utils.DestroyChilds(_tfRefineTitle);
                Utils.DestroyChilds(_tfRefineItems);
            }
            
            // Drop-table entries add only ids not already listed, with count 0, so refine products
            // keep their counts and the drop items appear as icons.
            foreach (var drop in DropHash.GetUnit(dropId, false))
            {
                //展示图标
                foreach (var dicItem in drop.items)
                {
                    if (!_gainItems.Exists(e => e.param == dicItem.param))
                    {
                        _gainItems.Add(new TypeParamVal
                        {
                            type = Convert.ToInt32(isBind),
                            param = dicItem.param,
                            val = 0
                        });
                    }
                }
            }
            
            //合成分解显示
            if (retItems != null)
            {
                _gainItems.AddRange(retItems);
            }

            Utils.DestroyChilds(_tfAwardItems);
            var awardItemWidget = Widget<Common.AwardItemsWidget>.Create("Common/ComposeItemsWidget");
            
            // Fills all ten slots; slots past the end of _gainItems stay as default empty entries.
            for (int i = 0; i < MaxDropGridsNum; i++)
            {
                TypeParamVal val = new TypeParamVal();
                if(i < _gainItems.Count)
                {
                    // Fields are reordered for the award widget: type receives the item id, param
                    // the count, and val the bind flag.
                    val.type = _gainItems[i].param;
                    val.param = _gainItems[i].val;
                    val.val = _gainItems[i].type;
                }
                awardItemWidget.Items.Add(val);
            }
            Utils.SetParent(_tfAwardItems, awardItemWidget.transform);
            
            
            //需要消耗的金币
            Utils.DestroyChilds(_tfNeedMoney.transform);
            // The cost widget compares the summed cost with the player's current amount of that
            // currency type.
            if (_needMoneyNum > 0)
            {
                _txtCostTip.gameObject.SetActive(true);
                var haveNum = Utils.GetCurrencyByType(_needMoneyType);
                var costWigt = Widget<MoneyCostWidget>.Create("Common/CostItemWidget");
                costWigt.DataId = _needMoneyType;
                costWigt.NeedNum = _needMoneyNum;
                costWigt.HaveNum = haveNum;
                Utils.SetParent(_tfNeedMoney, costWigt.transform);
            }
            else
            {
                _txtCostTip.gameObject.SetActive(false);
            }
        }

        private Text AddText(GameObject go, string text)
        {
            var res = go.AddComponent<Text>();
            res.verticalOverflow = VerticalWrapMode.Truncate;
            res.horizontalOverflow = HorizontalWrapMode.Overflow;

            // Copies the font and size of the job-limit text so the generated refine lines match
            // the panel; long lines overflow sideways and extra lines are cut.
            res.fontSize = _jobLimitVal.fontSize;
            res.font = _jobLimitVal.font;
            res.text = text;
            return res;
        }

        private void SetBtnGray(Button btn, bool bGray)
        {
            // Only the sprite changes here; the button stays clickable, so OnClickDecompose does
            // its own empty-selection check.
            if (btn == null)
            {
                return;
            }

            if (bGray)
            {
                btn.GetComponent<Image>().sprite = ResourceMgr.LoadSprite("Common/Button/icon_btn_gray");
            }
            else
            {
                btn.GetComponent<Image>().sprite = ResourceMgr.LoadSprite("Common/Button/icon_btn_blue");
            }
        }

        private void OnClickDecompose()
        {
            // The player level must reach the forgeOpenLevel value from the misc table before
            // anything else is checked.
            var ID = Hades.DataMgr.Wrapper.MiscHash.GetUnit("forgeOpenLevel");
            int openLevel = ID.value;
            if (openLevel > Helper.MainRole.RoleInfo.level)
            {
                PromptBoxMgr.Open(string.Format(Language.GetStr("ui_limit_forgeOpenLevel"), openLevel), PromptBoxType.TOP);
                return;
            }
            
            //背包界面使用，若没有选中要分解物品
            if (_needDecomposeGoods.Count == 0)
            {
                // Nothing queued: prompt for a selection and send nothing.
                PromptBoxMgr.Open(Language.GetStr("ui_decompose_select"));
                return;
            }

            //批量运镜分解道具倩况
            if (_needDecomposeGoods.Count > 1)
            {
                // More than one good: arm the gate and show the wait widget; TimerUpdate then
                // sends the queued goods one by one.
                _decomposeSucceed = true;

                _decomposeWaitWidget.SetNumMax(_needDecomposeGoods.Count);

                _decomposeWaitWidget.gameObject.SetActive(true);
                
                return;
            }

           // Exactly one queued good: send the current panel id with the count chosen on the
           // selector.
           SendDecomposeReq(this._id, Ud.NowNum);
        }

        private void SendDecomposeReq(ulong goodID,int goodNum = 1)
        {
            // Looks the id up among items first, then among equipment; an id found in neither is
            // sent without a prompt.
            var goodInfo = Helper.MainRole.Items.Get(goodID, false);
            bool needRemind = false;
            if (goodInfo != null)
            {
                if (goodInfo.IsValuable())
                {
                    needRemind = true;
                }
            }
            else
            {
                var equipInfo = Helper.MainRole.Equips.Get(goodID, false);
                if (equipInfo != null)
                {
                    if (equipInfo.IsValuable())
                    {
                        needRemind = true;
                    }
                }
            }

            // Valuable goods ask for confirmation only in single mode; in batch mode they are
            // requested directly so the timer loop is not held up.
            if (needRemind && _isOnly == true)
            {
                MessageBox.Open(Language.GetStr("ui_item_ask_resolve"), (accept) =>
                    {
                        if (accept)
                        {
                            ReqDecomposeItem(goodID, goodNum);
                        }

                        return;
                    });
            }
            else
            {
                ReqDecomposeItem(goodID, goodNum);
            }
        }

        public override void OnDestroy()
        {
            // Removes the message and event handlers registered in Start and destroys the
            // separately created wait widget.
            base.OnDestroy();
            _decomposeWaitWidget.Destroy();
            this.Channel.Remove(MsgID.MSG_DECOMPOSE_ITEM_RES, OnDecomposeItemRes);
            EvtDispatcher.Remove((int)MessageName.MN_Culture_ChangeDeComposeType, OnChangeDeComposeType);
        }

        private void InitContainer()
        {
            // Tells listeners to reset every queued and modified id before all three containers
            // are cleared.
            foreach (var k in _needDecomposeGoods.Keys)
            {
                EvtDispatcher.Dispatch((int)MessageName.MN_Culture_DecomposeInit, k);
            }
            foreach (var k in _modifiedID)
            {
                EvtDispatcher.Dispatch((int) MessageName.MN_Culture_DecomposeInit, k);
            }
            _needDecomposeGoods.Clear();
            _needDecomposeGoodIDs.Clear();
            _modifiedID.Clear();
            
      
        }
        private void OnChangeDeComposeType(object param)
        {
            // Switching decomposition type drops the whole current queue.
            InitContainer();
        }
    }
}
