/*
 * Drives the equipment upgrade panel for the main role's item Id. Init stores a new Id and asks
 * the server for next-level attributes. OnEquipInfoRes redraws the item and the
 * current-versus-next attribute rows, and OnEquipStrengthRes reacts to an upgrade result.
 * SetBaseInfo looks up the next strength level's costs in the wing, amulet or generic table. It
 * caches item, money, protect-item and open-level values, which OnUpgradeClick and SetProtectTips
 * later read. IsCheck records whether protection items are used, and the consume widget's checkbox
 * feeds it. Network handlers are registered in Start and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ProtoBuf;
using Herm;
using Lannono.Base;
using Lannono.Net;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.View;
using Lannono.UI.Base;
using Lannono.Logic.Culture;
using Lannono.UI.Common;
using Lannono.UI.Culture.Item;
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Culture.Equip
{
    public class UpgradePanelWidget : Widget<UpgradePanelWidget>
    {
        Text _name;
        Text _jobLimitCap;
        Text _jobLimitVal;
        Text _partLimitCap;
        Text _partLimitVal;
        Text _protectTips;
        Text _nowLevel;
        Text _nextLevel;
        Button _upgrade;

        Transform _tfRoot;
        Transform _tfEquip;
        Transform _tfAttrInfo;
        Transform _tfNeedItems;
        Transform _tfNeedMoney;
        Transform _tfLineProtect;   

        /// <summary>
        /// Every SetBaseInfo resets these to 0 and refills them. A _needProtectNum of 0 means the
        /// next level needs no protect item.
        /// </summary>
        int _needItemID;
        int _needItemNum;
        int _needMoneyType;
        long _needMoneyNum;
        int _needProtectId;
        int _needProtectNum;
        int _openLv;

        /// <summary>
        /// 0 means nothing is selected.
        /// </summary>
        public ulong Id { get; set; }
        /// <summary>
        /// Defaults to true, so protect items are used unless the player unchecks them.
        /// </summary>
        private bool _isCheck = true;
        public bool IsCheck
        {
            get { return _isCheck; }
            // Setting the flag also refreshes the warning, using the protect count cached by the
            // last SetBaseInfo.
            set {
                _isCheck = value;
                SetProtectTips(_isCheck, _needProtectNum);
            }
        }

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            // EquipStrengthRes is added to the base registration list only in the Windows editor;
            // Start registers it with Channel on every platform.
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                registerCmds.AddRange(new List<int> {
                    (int)ProtoDefine.EquipStrengthRes
                });
            }
        }

        public override void Awake()
        {
            _name = Utils.FindComponent<Text>(transform, "bg/itemName");
            _jobLimitCap = Utils.FindComponent<Text>(transform, "bg/JobLimit");
            _jobLimitVal = Utils.FindComponent<Text>(transform, @"bg/JobLimit/content");
            _partLimitCap = Utils.FindComponent<Text>(transform, "bg/PartLimit");
            _partLimitVal = Utils.FindComponent<Text>(transform, @"bg/PartLimit/content");
            _protectTips = Utils.FindComponent<Text>(transform, @"bg/bgProtect/ProtectTips");
            _protectTips.text = Language.GetStr("ui_upgrade_protecttips");
            _tfRoot = transform.Find(@"bg/ScrollView/Viewport/Content");
            _tfNeedItems = transform.Find("bg/NeedItemsPos");
            _tfLineProtect = transform.Find("bg/SpaceLine3");
            _tfNeedMoney = transform.Find("bg/NeedMoneyPos");
            _upgrade = Utils.FindComponent<Button>(transform, "bg/btnUpgrade");
            _tfEquip = transform.Find("bg/EquipPos");
            _nowLevel = Utils.FindComponent<Text>(transform, "bg/ScrollView/Upgradelevel/Text_now");
            _nextLevel = Utils.FindComponent<Text>(transform, "bg/ScrollView/Upgradelevel/Text_next");
            // UpgradeItem is a hidden template, cloned once per attribute row in SetUpgradeInfo.
            _tfAttrInfo = transform.Find("bg/ScrollView/UpgradeItem");
            _tfAttrInfo.gameObject.SetActive(false);
            _tfLineProtect.gameObject.SetActive(false);
            _protectTips.gameObject.SetActive(false);
            
            _nowLevel.text = Language.GetStr("ui_upgrade_nowlevel");
            _nextLevel.text = Language.GetStr("ui_upgrade_nextlevel");
            Utils.FindComponent<Text>(transform, "bg/SpaceLine1/Upgrade").text = Language.GetStr("ui_text_upgradepreview");
            Utils.FindComponent<Text>(transform, "bg/SpaceLine2/need").text = Language.GetStr("ui_text_need");
            Utils.FindComponent<Text>(transform, "bg/SpaceLine3/protect").text = Language.GetStr("ui_text_upgradeprotecte");
        }

        /// <summary>
        /// Outside the Windows editor this does nothing. In the editor it sends an upgrade request
        /// for Id, skipping missing equipment and equipment at its cap: strength 30 for classify 9,
        /// strength 10 for everything else. Protection is requested from strength 5 up, or always
        /// for classify 9. For example, classify 3 at strength 6 sends a request with protection;
        /// at strength 10 nothing is sent.
        /// </summary>
        protected override void OnRefresh()
        {
            if (Application.platform != RuntimePlatform.WindowsEditor)
            { 
                return;
            }
            Lannono.Logic.Culture.Equip equip = Helper.MainRole.Equips.Get(Id);
            if (equip == null)
            {
                return;
            }
            if (equip.GetEquipData().classify != 9 && equip.EquipSpecInfo.strength_level == 10)
            {
                return;
            }
            if (equip.GetEquipData().classify == 9 && equip.EquipSpecInfo.strength_level == 30)
            {
                return;
            }
            bool bChecked = false;
            if (equip.EquipSpecInfo.strength_level >= 5
                || equip.GetEquipData().classify == 9)
            {
                bChecked = true;
            }
            MainRole.Equips.ReqEquipStrength(Id, bChecked);
        }

        public override void Start()
        {
            base.Start();
            // These two handlers are removed in OnDestroy.
            Channel.Register((int)ProtoDefine.EquipStrengthRes, OnEquipStrengthRes);
            Channel.Register((int)ProtoDefine.EquipNextStrengthenLevelAttrsRes, OnEquipInfoRes);
            _upgrade.onClick.AddListener(OnUpgradeClick);
        }

        public override void OnEnable()
        {
            // If the selected equipment is no longer owned, the selection is cleared and the
            // attribute rows are emptied before the base info redraws.
            if (null == Helper.MainRole.Equips.Get(Id))
            {
                Id = 0;
                SetUpgradeInfo(null);
            }
            SetBaseInfo();
        }

        private void OnUpgradeClick()
        {
            // Selection is checked first, then the unlock level against the main role's level.
            // _openLv comes from the last SetBaseInfo.
            if (Id == 0)
            {
                PromptBoxMgr.Open(Language.GetStr("ui_upgrade_select"), PromptBoxType.Notify);
                return;
            }

            if (_openLv > Helper.MainRole.RoleInfo.level)
            {
                PromptBoxMgr.Open(string.Format(Language.GetStr("ui_limit_forgeOpenLevel"), _openLv), PromptBoxType.Prompt);
                return;
            }

            // Protection is requested only when the box is checked and the next level actually
            // needs protect items.
            MainRole.Equips.ReqEquipStrength(Id, IsCheck && _needProtectNum != 0);
        }

        void OnEquipInfoRes(MsgBody mb, int extId)
        {
            EquipNextStrengthenLevelAttrsRes nextInfo = Extensible.GetValue<EquipNextStrengthenLevelAttrsRes>(mb, extId);
            // A reply for a different item while one is selected is dropped, and a fresh request
            // for Id is sent, so a late reply never draws the wrong item.
            if (nextInfo.item_id != Id
                && Id != 0)
            {
                MainRole.Equips.ReqUpgradeInfo(Id);
                return;
            }
            SetBaseInfo();
            SetUpgradeInfo(nextInfo);
        }

        void OnEquipStrengthRes(MsgBody mb, int extId)
        {
            EquipStrengthRes strengthRes = Extensible.GetValue<EquipStrengthRes>(mb, extId);
            if (null == strengthRes)
                return;
            // An unchanged result shows a prompt. A protected downgrade and a success both
            // re-request next-level info, and a destroy clears the selection. Every path ends by
            // redrawing costs and the icon.
            if (SmithingResult.EQUIP_ST_Unchange == strengthRes.result)
            {
                PromptBoxMgr.Open(Language.GetStr("ui_upgrade_unchange"), PromptBoxType.Prompt);
            }
            else if (SmithingResult.EQUIP_ST_ProtectedDowngrade == strengthRes.result)
            {
                MainRole.Equips.ReqUpgradeInfo(Id);
            }
            else if (SmithingResult.EQUIP_ST_Destroy == strengthRes.result)
            {
                Id = 0;
            }
            else if (SmithingResult.EQUIP_ST_Success == strengthRes.result)
            {
                MainRole.Equips.ReqUpgradeInfo(Id);
                // Only a success also broadcasts EquipUpgradeSucess, with no payload.
                EvtDispatcher.Dispatch((int)UIEvent.EquipUpgradeSucess, null);
            }
            SetBaseInfo();
        }

        public void Init(ulong id)
        {
            // Selecting the same id again skips the request and only redraws. Selecting 0 stores
            // it without a request or a button change.
            if (Id != id)
            {
                Id = id;
                if (Id != 0)
                {
                    MainRole.Equips.ReqUpgradeInfo(Id);
                    // The button turns blue before the reply arrives; SetUpgradeInfo grays it
                    // again if the reply lists no next-level attributes.
                    SetBtnGray(_upgrade, false);
                }
            }
            SetBaseInfo();
        }

        void SetUpgradeInfo(EquipNextStrengthenLevelAttrsRes nextInfo)
        {
            Lannono.Logic.Culture.Equip equip = Helper.MainRole.Equips.Get(Id);
            // With no equipment or no reply, the rows are cleared and the button is left as it
            // was.
            if (null == equip || null == nextInfo)
            {
                Utils.DestroyChilds(_tfRoot);
                return;
            }
            List<EquipAttr> currInfo = equip.StrengthAttrs;
            Utils.DestroyChilds(_tfRoot);
            if (0 == nextInfo.attrs.Count)
            {
                SetBtnGray(_upgrade, true);
            }
            else
            {
                SetBtnGray(_upgrade, false);
            }
            // One row per attribute in the longer of the two lists. For example, with 2 current
            // and 3 next attributes, row 2 shows the next attribute's type with value 0. If the
            // next list is shorter, the extra rows show "Max" and hide imgUp. Odd rows hide "bg"
            // for striping.
            for (int i = 0; i < Math.Max(currInfo.Count, nextInfo.attrs.Count); ++i)
            {
                Transform item = UnityEngine.Object.Instantiate(_tfAttrInfo);
                item.SetParent(_tfRoot);
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
                item.gameObject.SetActive(true);

                if (i % 2 != 0)
                {
                    item.Find("bg").gameObject.SetActive(false); 
                }

                if (i >= currInfo.Count)
                {
                    Utils.FindComponent<Text>(item, "Text_now").text = Utils.GetAttrValueStr(nextInfo.attrs[i].type, Language.GetStr("ui_font_color_Defult"), 0, false);
                }
                else
                {
                    Utils.FindComponent<Text>(item, "Text_now").text = Utils.GetAttrValueStr(currInfo[i].type, Language.GetStr("ui_font_color_Defult"), currInfo[i].val, false);
                }
                if (i >= nextInfo.attrs.Count)
                {
                    Utils.FindComponent<Text>(item, "Text_next").text = "Max";
                    Utils.FindComponent<Image>(item, "imgUp").gameObject.SetActive(false);
                }
                else
                {
                    Utils.FindComponent<Text>(item, "Text_next").text = Utils.GetAttrValueStr(nextInfo.attrs[i].type, Language.GetStr("ui_font_color_Green"), nextInfo.attrs[i].val, false);
                }
            }
        }

        void SetBaseInfo()
        {
            // The item icon widget is rebuilt on every call, even when there is no equipment, and
            // takes the current Id.
            Utils.DestroyChilds(_tfEquip);
            SmithingDestGridWidget widget = Widget<SmithingDestGridWidget>.Create("Culture/Item/BagGridWidget");
            widget.Id = Id;
            Utils.SetParent(_tfEquip, widget.transform);

            Lannono.Logic.Culture.Equip equip = Helper.MainRole.Equips.Get(Id);
            _needItemID = 0;
            _needItemNum = 0;
            _needMoneyType = 0;
            _needMoneyNum = 0;
            _needProtectId = 0;
            _needProtectNum = 0;
            _openLv = 0;
            // bMax becomes true when the matching table has no row for the next level, which
            // switches the next-level caption to the max-level text.
            bool bMax = false;
            if (null != equip)
            {
                EquipSpecInfo specInfo = equip.EquipSpecInfo;
                Hades.Proto.FM.ItemData data = equip.GetData();
                Hades.Proto.FM.EquipData edata = equip.GetEquipData();
                _name.text = equip.GetName();
                _jobLimitVal.text = Utils.GetClassesName(equip.GetEquipData().classes_limit);
                // Red when IsJobLimitByJob says the class limit applies; otherwise the text is
                // wrapped in the yellow format string.
                if (Utils.IsJobLimitByJob(equip.GetEquipData().classes_limit))
                {
                    _jobLimitVal.color = Color.red;
                }
                else
                {
                    _jobLimitVal.text = string.Format(Language.GetStr("ui_font_color_Yellow"), _jobLimitVal.text);
                }
                // Only the first wear part is shown.
                _partLimitVal.text = string.Format(Language.GetStr("ui_tips_part"), equip.GetEquipData().level, string.Format(Language.GetStr("ui_font_color_Defult"), Utils.GetWearPosName(equip.GetEquipData().wear_part[0])));
                // Only EQUIP, WING and AMULET fill in costs. Other types keep zero costs and bMax
                // stays false.
                switch ((ItemType)data.classify)
                {
                    case ItemType.EQUIP:
                    case ItemType.WING:
                        {
                            // Wings worn in the wing slot use the wing table keyed by item id;
                            // other equipment uses the generic table keyed by next level and
                            // item level.
                            if( edata.wear_part[0] == (int)wearNoitceType.NoticeLocWing)
                            {
                                _openLv = Hades.DataMgr.Wrapper.MiscHash.GetUnit("wingOpenLevel").value;
                                // Keyed by item id and next level; for example, strength 4 looks
                                // up the level-5 row.
                                WingUpgradeData wingData = WingUpgradeHash.GetUnit(data.id, specInfo.strength_level + 1);
                                if (null != wingData)
                                {
                                    _needItemID = wingData.cost_item.data_id;
                                    _needItemNum = wingData.cost_item.count;
                                    _needMoneyType = wingData.cost_money.type;
                                    _needMoneyNum = wingData.cost_money.val;
                                    _needProtectId = wingData.cost_protect.data_id;
                                    _needProtectNum = wingData.cost_protect.count;
                                }
                                else
                                {
                                    bMax = true;
                                }
                            }
                            else
                            {
                                _openLv = Hades.DataMgr.Wrapper.MiscHash.GetUnit("forgeOpenLevel").value;
                                // Keyed by next strength level and equipment level, so all
                                // equipment of the same level shares one cost row.
                                EquipStrengthData strengthData = EquipUpgradeHash.GetUnit(specInfo.strength_level + 1, equip.GetEquipData().level);
                                if (null != strengthData)
                                {
                                    _needItemID = strengthData.cost_item.data_id;
                                    _needItemNum = strengthData.cost_item.count;
                                    _needMoneyType = strengthData.cost_money.type;
                                    _needMoneyNum = strengthData.cost_money.val;
                                    _needProtectId = strengthData.cost_protect.data_id;
                                    _needProtectNum = strengthData.cost_protect.count;
                                }
                                else
                                {
                                    bMax = true;
                                }
                            }
                        }
                        break;
                    case ItemType.AMULET:
                        {
                            _openLv = Hades.DataMgr.Wrapper.MiscHash.GetUnit("amuletOpenLevel").value;
                            // Amulets use their own table, keyed like wings by item id and next
                            // level.
                            Hades.Proto.FM.AmuletUpgradeData wingData = AmuletUpgradeHash.GetUnit(data.id, specInfo.strength_level + 1);
                            if (null != wingData)
                            {
                                _needItemID = wingData.cost_item.data_id;
                                _needItemNum = wingData.cost_item.count;
                                _needMoneyType = wingData.cost_money.type;
                                _needMoneyNum = wingData.cost_money.val;
                                _needProtectId = wingData.cost_protect.data_id;
                                _needProtectNum = wingData.cost_protect.count;
                            }
                            else
                            {
                                bMax = true;
                            }
                        }
                        break;
                }
            }
            else
            {
                _name.text = string.Format(Language.GetStr("ui_font_color_Blue"), Language.GetStr("ui_upgrade_select"));
                _jobLimitVal.text = "";
                // The empty value is still wrapped in the yellow format string, so the label keeps
                // the same markup as in the equipped case.
                _jobLimitVal.text = string.Format(Language.GetStr("ui_font_color_Yellow"), _jobLimitVal.text);
                _partLimitVal.text = "";
                // The button is grayed only when nothing is selected; an Id whose equipment is not
                // found keeps its current button state.
                if (Id == 0)
                {
                    SetBtnGray(_upgrade, true);
                }
                Utils.DestroyChilds(_tfRoot);
            }
            _nextLevel.text = bMax ? Language.GetStr("ui_upgrade_maxlevel") : Language.GetStr("ui_upgrade_nextlevel");
            SetProtectTips(IsCheck, _needProtectNum);

            Utils.DestroyChilds(_tfNeedItems);
            ConsumeItemsWidget itemWidget = Widget<ConsumeItemsWidget>.Create("Common/ItemsWidget");
            // The widget starts from the current check state, and OnCheckClickEvent sends its
            // toggles back into IsCheck. The bind flag is true when there is no equipment.
            itemWidget.IsSelect = IsCheck;
            itemWidget.IsIncBind = equip != null ? equip.ItemInfo.is_bind : true;
            itemWidget.OnCheckClickEvent = OnCheckClickEvent;
            TypeParamVal val = new TypeParamVal();
            val.type = _needItemID;
            val.param = _needItemNum;
            // The material entry is always added first with val 0 (false), even when _needItemID
            // is 0. The protect entry is added with val 1 (true) only when a count is needed.
            val.val = Convert.ToInt32(false);
            itemWidget.Items.Add(val);

            if (_needProtectNum > 0)
            {
                TypeParamVal protect = new TypeParamVal();
                protect.type = _needProtectId;
                protect.param = _needProtectNum;
                protect.val = Convert.ToInt32(true);
                itemWidget.Items.Add(protect);
            }
            Utils.SetParent(_tfNeedItems, itemWidget.transform);

            Utils.DestroyChilds(_tfNeedMoney.transform);
            // The owned amount of the cost currency is shown only when equipment exists; otherwise
            // it is 0.
            long num = equip != null ? Utils.GetCurrencyByType(_needMoneyType) : 0;
            Common.MoneyCostWidget costItem = Widget<Common.MoneyCostWidget>.Create("Common/CostItemWidget");
            costItem.DataId = _needMoneyType;
            costItem.NeedNum = _needMoneyNum;
            costItem.HaveNum = num;
            Utils.SetParent(_tfNeedMoney, costItem.transform);
        }

        /// <summary>
        /// The warning shows only when protection is unchecked and the level needs protect items.
        /// For example, unchecked with a count of 2 shows it, while a count of 0 hides it either
        /// way.
        /// </summary>
        void SetProtectTips(bool bCheck, int nNum)
        {
            if(!bCheck && nNum != 0)
            {
                _protectTips.gameObject.SetActive(true);
            }
            else
            {
                _protectTips.gameObject.SetActive(false);
            }
        }

        void OnCheckClickEvent(bool bOn)
        {
            IsCheck = bOn;
        }

        /// <summary>
        /// Only the sprite changes and the button stays clickable, so OnUpgradeClick must do its
        /// own checks.
        /// </summary>
        void SetBtnGray(Button btn, bool bGray)
        {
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

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Removes exactly the handlers that Start registered.
            Channel.Remove((int)ProtoDefine.EquipStrengthRes, OnEquipStrengthRes);
            Channel.Remove((int)ProtoDefine.EquipNextStrengthenLevelAttrsRes, OnEquipInfoRes);
        }
    }
}
