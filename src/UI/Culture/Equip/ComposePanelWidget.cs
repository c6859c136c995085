/*
 * Shows one compose recipe, picked by Index from ItemComposeHash, and sends the request to compose
 * it. SetBaseInfo fills in the result item's name, description, class text and part or type text.
 * It also decides whether the count picker ud and the bind toggle are shown. A change to ud's
 * value then rebuilds the item and money cost widgets through SetComposeNeeds, scaled by that
 * count. Enabling, refreshing, toggling bind and each itemComposeRes reply rerun Init with the
 * current Index and count, while a ChangeComposeType event resets to no selection. Clicking
 * compose checks for a selection and the forgeOpenLevel role level, then sends Index, the count
 * and the bind choice.
 */
using DG.Tweening;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Net;
using Herm;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Culture.Item;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Lannono.UI.Common.PromptBoxMgr;

namespace Lannono.UI.Culture.Equip
{
    public class ComposePanelWidget : Widget<ComposePanelWidget>
    {
        /// <summary>
        /// Key into ItemComposeHash; 0 means nothing is selected, which SetBaseInfo shows as a
        /// prompt and OnClickCompose refuses.
        /// </summary>
        public int Index { get; set; }

        private Text _name;
        private Text _jobLimitCap;
        private Text _jobLimitVal;
        private Text _partLimitCap;
        private Text _partLimitVal;
        private Text _txtDesc;
        private Text _txtCostTip;
        private Text _txtBind;
        private Text _txtHaveNum;
        private Text _txtCompNumCap;
        private Button _btnCompose;
        private Image _bg;

        private Transform _tfDestItem;  //合成物格子
        private Transform _tfNeedItems; //所需物格子
        private Transform _tfNeedMoney; //所需银两
        private Transform _tfUpDown;

        private Toggle _togBind;

        private List<ConsumeBagGridWidget> _itemGridList = new List<ConsumeBagGridWidget>();
        /// <summary>
        /// Refilled from the recipe's cost_items on every SetComposeNeeds call.
        /// </summary>
        private List<DataIdCount> _needItems = new List<DataIdCount>();

        /// <summary>
        /// Count picker; SetBaseInfo shows it only for recipes whose result is a plain item, and
        /// its value callback is what redraws the costs.
        /// </summary>
        private TenUpDownWidget ud;

        /// <summary>
        /// Money cost already multiplied by the chosen count.
        /// </summary>
        private long _needMoneyNum;
        private int _needMoneyType;

        /// <summary>
        /// Number of slots always handed to ConsumeItemsWidget; slots past the recipe's cost items
        /// stay as default TypeParamVal values.
        /// </summary>
        const int Max_Count_ConsumeItems = 10;
        const int GridNumPerLine = 5;
        /// <summary>
        /// Declares itemComposeRes as a command this widget listens for; the handler itself is
        /// bound in Start.
        /// </summary>
        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>
                                  {
                                      (int) CS.Key.itemComposeRes
                                  });
        }

        public override void Awake()
        {
            _tfUpDown = transform.Find("bg/UpDownPos");
            _txtBind = Utils.FindComponent<Text>(transform, "bg/BindTips");
            _txtHaveNum = Utils.FindComponent<Text>(transform, "bg/BagNumTips");
            _name = Utils.FindComponent<Text>(transform, "bg/itemName");
            _txtCompNumCap = Utils.FindComponent<Text>(transform, "bg/txtCompNumCap");
            _txtDesc = Utils.FindComponent<Text>(transform, "bg/Desc/Text");

            _jobLimitCap = Utils.FindComponent<Text>(transform, "bg/JobLimit");
            _jobLimitVal = Utils.FindComponent<Text>(transform, "bg/JobLimit/content");
            _partLimitCap = Utils.FindComponent<Text>(transform, "bg/PartLimit");
            _partLimitVal = Utils.FindComponent<Text>(transform, "bg/PartLimit/content");

            _bg = Utils.FindComponent<Image>(transform, "bg");
            _btnCompose = Utils.FindComponent<Button>(transform, "bg/btnUse");
            _tfDestItem = transform.Find("bg/DestItemPos");
            _tfNeedItems = transform.Find("bg/NeedItemsPos");
            _tfNeedMoney = transform.Find("bg/CostMoneyPos");
            _txtCostTip = Utils.FindComponent<Text>(transform, "bg/txtCostTip");
            _togBind = Utils.FindComponent<Toggle>(transform, "bg/togBind");
            // Starts as bound, so IsBind returns true until the player clears the toggle.
            _togBind.isOn = true;

            ud = Create<TenUpDownWidget>("Common/UpDownWidget");
            ud.OnValueChanged = OnUpDownValueChanged;
            // Picker is held at 1..1 until SetBaseInfo raises MaxNum from an item's max_count.
            ud.MaxNum = 1;
            ud.MinNum = 1;
            ud.NowNum = 1;
            Utils.SetParent(_tfUpDown, ud.transform);
            // Runs with Index 0, so the panel first shows the select prompt.
            Init();
        }

        public override void Start()
        {
            base.Start();
            // These two handlers are removed again in OnDestroy.
            Channel.Register((int)CS.Key.itemComposeRes, OnItemComposeRes);
            EvtDispatcher.Register((int)UIEventID.ChangeComposeType, OnChangeComposeType);
            _btnCompose.onClick.AddListener(OnClickCompose);

            _txtBind.text = Language.GetStr("ui_compose_bind");
            _togBind.onValueChanged.AddListener(OnTogBindChanged);
        }

        protected override void OnRefresh()
        {
            Init(Index, ud.NowNum);
        }

        private void OnTogBindChanged(bool bOn)
        {
            // Reruns Init with the same Index and count; the new IsBind value reaches
            // ConsumeItemsWidget the next time SetComposeNeeds runs.
            Init(Index, ud.NowNum);
        }

        private void OnUpDownValueChanged(int value)
        {
            // Each count change rebuilds every cost widget for that count.
            SetComposeNeeds(value);

        }

        private void OnItemComposeRes(MsgBody mb, int exId)
        {
            var res = mb.GetValue<ItemComposeRes>(exId);
            Lannono.UI.Common.PromptBoxMgr.Open(Language.GetStr("ui_compose_success"), 1);
            Debug.LogError(res.ids[0]);
            // Only the first returned id is shown in the result popup.
            var panel = Create<ComposeShowWidget>(string.Empty);
            panel.Init(res.ids[0]);
            panel.SinkWidget(false);
            // Re-initialises so the owned count of the result is read again after composing.
            Init(Index, ud.NowNum);
        }

        private void OnChangeComposeType(object param)
        {
            // Called without arguments, so Index goes back to 0 and the panel shows no recipe.
            Init();
        }

        /// <summary>
        /// SetBaseInfo runs before NowNum is set, because for equipment it forces NowNum to 1 and
        /// the caller's count then applies only while the picker is shown. Costs are redrawn only
        /// through ud's value callback.
        /// </summary>
        public void Init(int nId = 0, int nCount = 1)
        {
            Index = nId;
            SetBaseInfo();
            // Example: an item recipe with nCount 3 keeps 3; an equipment recipe or no recipe
            // leaves the picker hidden, so the count becomes 1.
            ud.NowNum = ud.gameObject.activeSelf ? nCount : 1;
        }

        public override void OnEnable()
        {
            Init(Index, ud.NowNum);
        }

        private void SetBaseInfo()
        {
            // Stays 0 when Index has no recipe; the lookups below then run with id 0.
            int itemDataID = 0;
            var bd = DataMgr.Wrapper.ItemComposeHash.GetUnit(Index, false);
            if (null != bd)
            {
                itemDataID = bd.dataid;
                // A recipe whose output is always bound shows the fixed text instead of the
                // toggle, and IsBind then reports true.
                _txtBind.gameObject.SetActive(bd.is_bind);
                _togBind.gameObject.SetActive(!bd.is_bind);
                var num = Utils.GetItemCountByDataId(itemDataID, true);
                _txtHaveNum.text = string.Format(Language.GetStr("ui_compose_havenum"), num);
                _txtHaveNum.gameObject.SetActive(true);
            }

            var equip = DataMgr.Wrapper.EquipHash.GetUnit(itemDataID, false);
            var item = DataMgr.Wrapper.ItemHash.GetUnit(itemDataID, false);

            // Compose button is grayed whenever the result id has no ItemHash entry.
            Utils.SetBtnBlueGray(_btnCompose, null == item);

            // The result grid is destroyed and recreated on every call, even when the id is 0.
            Utils.DestroyChilds(_tfDestItem);
            var grid = Create<SmithingDestGridWidget>("Culture/Item/BagGridWidget");
            grid.Id = (ulong)itemDataID;
            Utils.SetParent(_tfDestItem, grid.transform);

            // Equipment is checked before plain items, and it always composes one at a time, so
            // the picker is reset to 1 and hidden.
            if (null != equip)
            {
                ud.NowNum = 1;
                ud.gameObject.SetActive(false);
                _txtCompNumCap.gameObject.SetActive(false);
                _name.text = Utils.GetItemNameWithColor(Language.GetStr(equip.name), equip.color);
                _txtDesc.text = Utils.GetItemDescription(itemDataID);
                _jobLimitVal.text = Utils.GetClassesName(equip.classes_limit);
                // When IsJobLimitByJob is true the class text turns red; otherwise it is wrapped
                // in the yellow color format.
                if (Utils.IsJobLimitByJob(equip.classes_limit))
                {
                    _jobLimitVal.color = Color.red;
                }
                else
                {
                    _jobLimitVal.text = string.Format(Language.GetStr("ui_font_color_Yellow"), _jobLimitVal.text);
                }

                // Equipment shows its level and only its first wear part through the ui_tips_part
                // format.
                _partLimitVal.text = string.Format(Language.GetStr("ui_tips_part"), equip.level, string.Format(Language.GetStr("ui_font_color_Defult"), Utils.GetWearPosName(equip.wear_part[0])));
            }
            else if (null != item)
            {
                // Caps the picker at the item's max_count, while MinNum stays 1 from Awake.
                ud.MaxNum = item.max_count;
                ud.gameObject.SetActive(true);
                _txtCompNumCap.gameObject.SetActive(true);

                var name = Language.GetStr(item.name);

                _name.text = Utils.GetItemNameWithColor(name, item.color);

                _txtDesc.text = Utils.GetItemDescription(item.id);
                _jobLimitVal.text = Utils.GetClassesName(item.classes_limit);

                if (Utils.IsJobLimitByJob(item.classes_limit))
                {
                    _jobLimitVal.color = Color.red;
                }
                else
                {
                    _jobLimitVal.text = string.Format(Language.GetStr("ui_font_color_Yellow"), _jobLimitVal.text);
                }

                // For plain items the part line shows the item type name instead.
                _partLimitVal.text = Utils.GetItemTypeName(item.classify);
            }
            else
            {
                // No result data: show the select prompt and hide every control that only makes
                // sense for a recipe.
                _name.text = string.Format(Language.GetStr("ui_font_color_Blue"), Language.GetStr("ui_compose_select"));
                _txtDesc.text = "";
                _jobLimitVal.text = "";
                _jobLimitVal.text = string.Format(Language.GetStr("ui_font_color_Yellow"), _jobLimitVal.text);
                _partLimitVal.text = "";
                _txtBind.gameObject.SetActive(false);
                _togBind.gameObject.SetActive(false);
                _txtHaveNum.gameObject.SetActive(false);
                ud.gameObject.SetActive(false);
                _txtCompNumCap.gameObject.SetActive(false);
            }
        }

        private void SetComposeNeeds(int value)
        {
            // Clears previous costs before rebuilding from the recipe.
            _needItems.Clear();
            _itemGridList.Clear();
            Utils.DestroyChilds(_tfNeedItems);
            Utils.DestroyChilds(_tfNeedMoney);
            var bd = DataMgr.Wrapper.ItemComposeHash.GetUnit(Index, false);
            if (null != bd)
            {
                // Example: cost_money.val 100 with value 3 gives 300 of cost_money.type.
                _needMoneyNum = bd.cost_money.val * value;
                _needMoneyType = bd.cost_money.type;
                foreach (var ditem in bd.cost_items)
                {
                    _needItems.Add(ditem);
                }
            }
            else
            {
                _needMoneyNum = 0;
                _needMoneyType = 0;
            }


            Utils.DestroyChilds(_tfNeedItems);
            var things = Create<ConsumeItemsWidget>("Common/ComposeItemsWidget");
            things.IsIncBind = IsBind();
            // Example: two cost items with counts 2 and 5 and value 3 give slots of 6 and 15, then
            // eight empty slots.
            for (int i = 0; i < Max_Count_ConsumeItems; ++i)
            {
                var item = new TypeParamVal();
                if (i < _needItems.Count)
                {
                    item.type = _needItems[i].data_id;
                    item.param = _needItems[i].count * value;
                }
                things.Items.Add(item);
            }
            Utils.SetParent(_tfNeedItems, things.transform);


            Utils.DestroyChilds(_tfNeedMoney);
            // The owned amount of that currency is passed along with NeedNum.
            var num = Utils.GetCurrencyByType(_needMoneyType);
            var money = Create<MoneyCostWidget>("Common/CostItemWidget");
            money.DataId = _needMoneyType;
            money.NeedNum = _needMoneyNum;
            money.HaveNum = num;
            Utils.SetParent(_tfNeedMoney, money.transform);
        }

        private bool IsBind()
        {
            // The toggle is hidden for always-bound outputs and when no recipe is selected, and
            // both cases count as bound.
            if (!_togBind.gameObject.activeSelf)
            {
                return true;
            }

            return _togBind.isOn;
        }
        
        private void OnClickCompose()
        {
            // 0 is the unselected Index left by the default Init call.
            if(Index == 0)
            {
                PromptBoxMgr.Open(Language.GetStr("ui_compose_select"), 1);
                return;
            }

            // The forgeOpenLevel value is compared with the main role's level, and composing is
            // refused below it.
            var openLevel = DataMgr.Wrapper.MiscHash.GetUnit("forgeOpenLevel", true).value;
            if (openLevel > Helper.MainRole.RoleInfo.level)
            {
                PromptBoxMgr.Open(string.Format(Language.GetStr("ui_limit_forgeOpenLevel"), openLevel), 0);
                return;
            }

            // Same rule as Init: a hidden picker means a count of 1.
            var num = (null != ud && ud.gameObject.activeSelf) ? ud.NowNum : 1;
            Helper.MainRole.Items.ReqComposeItem(Index, num, IsBind());
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // Removes the two handlers added in Start.
            Channel.Remove((int)CS.Key.itemComposeRes, OnItemComposeRes);
            EvtDispatcher.Remove((int)UIEventID.ChangeComposeType, OnChangeComposeType);
        }
    }
}
