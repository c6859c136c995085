/*
 * Builds an equipment tooltip on top of BaseTips. Awake looks up the fixed text fields and
 * registers seven button slots; Refresh then fills them. Refresh takes one of two paths: a
 * concrete item (ItemInfo.id nonzero), whose buttons depend on classify, equip grid and price, or
 * a table entry known only by data_id, where every slot except a Compose one is hidden. Both paths
 * call ShowAttr, which destroys and rebuilds generated Text rows under the scroll Content section
 * by section while counting them, and GetHeight turns that count into _nConHeight. When neither id
 * is set, OnClear empties the content and resets IsEquipGrid.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utils = Lannono.UI.Base.Utils;

namespace Lannono.UI.Culture.Item
{
    public class EquipTips : BaseTips
    {
        /// <summary>
        /// 职业限制
        /// </summary>
        private Text _txtJobLimit;

        /// <summary>
        /// 绑定属性
        /// </summary>
        private Text _txtBind;

        /// <summary>
        /// 耐久
        /// </summary>
        private Text _txtDurability;

        /// <summary>
        /// 属性
        /// </summary>
        private Text _txtPartType;

        /// <summary>
        /// Label on the tag background that reads as equipped; Refresh shows it and _bgTag only
        /// when IsEquipGrid is true.
        /// </summary>
        private Text _txtTag;

        /// <summary>
        /// 背景图片
        /// </summary>
        private Image _bgWindow;

        /// <summary>
        /// 装备属性覆盖背景，固定高度
        /// </summary>
        private Image _bgLine;

        /// <summary>
        /// 装备属性tag背景图片
        /// </summary>
        private Image _bgTag;

        /// <summary>
        /// ScrollView root: ShowAttr fixes its height to Max_Content_Height and turns off
        /// raycasting on its Viewport image.
        /// </summary>
        private Transform _rootScrollView;

        /// <summary>
        /// ScrollView->Viewport->Content
        /// </summary>
        private Transform _rootContent;

        /// <summary>
        /// Height ShowAttr gives the scroll view whatever the row count, so long attribute lists
        /// scroll inside it instead of growing the tooltip.
        /// </summary>
        private const int Max_Content_Height = 410;

        private const int Min_ETips_Height = 400;

        /// <summary>
        /// SetHeight always sizes _bg to this height and ignores its argument, so the tooltip frame
        /// keeps one size.
        /// </summary>
        private const int Max_ETips_Height = 645;

        public override void Awake()
        {
            // The lookups below use fixed child paths of the tooltip prefab. _txtLvLimit is also
            // the template whose font, size, anchors and pivot the generated attribute rows copy.
            _bgWindow = transform.FindComponent<Image>("Image");
            _bgTag = transform.FindComponent<Image>("bgTag");
            _txtTag = transform.FindComponent<Text>("bgTag/content");
            _txtJobLimit = transform.FindComponent<Text>("JobLimit/content");
            _txtLvLimit = transform.FindComponent<Text>("LvLimit/content");
            _txtBind = transform.FindComponent<Text>("Bind/content");
            _txtPartType = transform.FindComponent<Text>("PartLimit/content");
            _txtDurability = transform.FindComponent<Text>("Durability/content");
            // The durability row starts hidden; Refresh turns it on only when the table durability
            // is above zero.
            _txtDurability.transform.parent.gameObject.SetActive(false);
            _rootContent = transform.Find("ScrollView/Viewport/Content");
            _rootScrollView = transform.Find("ScrollView");
            _bgLine = transform.FindComponent<Image>("bgLine");
            // _bgLine itself stays inactive; DrwaLine clones it for each separator and activates
            // only the clone.
            _bgLine.gameObject.SetActive(false);
            nTipsTopHeight = 265;
            _bgTag.gameObject.SetActive(false);

            // The order here fixes the slot indices: Refresh reads _btns[i] and _btnTexts[i] in
            // step with Btns[i]. The list is complete before OnInit runs.
            Btns.Add(ETipsBtnType.eTipsBtnType_Wear);
            Btns.Add(ETipsBtnType.eTipsBtnType_Upgrade);
            Btns.Add(ETipsBtnType.eTipsBtnType_Refine);
            Btns.Add(ETipsBtnType.eTipsBtnType_Resolve);
            Btns.Add(ETipsBtnType.eTipsBtnType_Sale);
            Btns.Add(ETipsBtnType.eTipsBtnType_Send);
            Btns.Add(ETipsBtnType.eTipsBtnType_DurableFix);
            OnInit();
        }

        /// <summary>
        /// 刷新 返回浮动属性个数
        /// 更新按钮状态和位置,及更新背景底框的大小
        /// </summary>
        public int Refresh()
        {
            // Stays 0 when OnClear runs, so the caller gets zero rows for an empty tooltip.
            int attrCount = 0;
            LoadInfo();
            // Cleared on every refresh so a previous item's durability text does not carry over to
            // one without durability.
            _txtDurability.text = String.Empty;
            // A nonzero id means a concrete item instance with its own bind state and spec info;
            // otherwise the data_id branch shows table values only.
            if (FullInfo.ItemInfo.id != 0)
            {
                ItemData itemData = FullInfo.GetData();
                EquipData equipData = FullInfo.GetEquipData();
                EquipSpecInfo equipSpecInfo = FullInfo.EquipSpecInfo;
                ItemInfo itemInfo = FullInfo.ItemInfo;

                for (int i = 0; i < Btns.Count; i++)
                {
                    switch (Btns[i])
                    {
                        case ETipsBtnType.eTipsBtnType_Upgrade:
                            // Upgrade shows for any classify that Utils.IsEquipType accepts;
                            // Refine just below is limited to wings.
                            _btns[i].gameObject.SetActive(Utils.IsEquipType(itemData.classify));
                            break;
                        case ETipsBtnType.eTipsBtnType_Refine:
                            _btns[i].gameObject.SetActive(itemData.classify == (int)EquipClassify.Wing);
                            break;
                        case ETipsBtnType.eTipsBtnType_Wear:
                            // This slot always shows, also after a table-only preview hid it. Its
                            // label switches to take off when the item sits in an equip grid.
                            _btns[i].gameObject.SetActive(true);
                            _btnTexts[i].text = GetOperateStr(IsEquipGrid ? ETipsBtnType.eTipsBtnType_UnWear : ETipsBtnType.eTipsBtnType_Wear);
                            break;
                        case ETipsBtnType.eTipsBtnType_Resolve:
                            // Resolve, Sale and Send are hidden for an item already in an equip
                            // grid, so those actions only appear for bag items.
                            _btns[i].gameObject.SetActive(!IsEquipGrid && Utils.CanBeDecompose(FullInfo.ItemInfo.id));
                            break;
                        case ETipsBtnType.eTipsBtnType_Sale:
                            // Selling needs both a nonzero price value and a nonzero currency
                            // type; an item with value 100 but type 0 shows no Sale button.
                            _btns[i].gameObject.SetActive(!IsEquipGrid && itemData.price.val != 0 && itemData.price.type != 0);
                            break;
                        case ETipsBtnType.eTipsBtnType_Send:
                            _btns[i].gameObject.SetActive(!IsEquipGrid);
                            break;
                        case ETipsBtnType.eTipsBtnType_DurableFix:
                            // Repair follows the table durability only, so it shows for worn and
                            // bag items alike when durable is above zero.
                            _btns[i].gameObject.SetActive(equipData.durable > 0);
                            break;
                        default:
                            _btns[i].gameObject.SetActive(false);
                            break;
                    }
                }

                // Runs after every slot's visibility is set, so the button layout sees the final
                // active set.
                LoadButton();

                _txtTag.text = IsEquipGrid ? Language.GetStr("ui_bagitem_hasequiped") : "";
                _bgTag.gameObject.SetActive(IsEquipGrid);
                _txtTag.gameObject.SetActive(IsEquipGrid);

                _txtBind.text = Utils.GetBindTypeName(equipData.bind, itemInfo.is_bind);
                
                _txtJobLimit.text = Utils.GetClassesName(equipData.classes_limit);
                // Turned red when Utils.IsJobLimitByJob reports a limit for these classes.
                if(Utils.IsJobLimitByJob(equipData.classes_limit))
                    _txtJobLimit.color = Color.red;

                _txtName.text = FullInfo.GetName();
                
                _txtLvLimit.text = equipData.level_limit.ToString();
                // Compared with the main role's level, e.g. limit 40 against level 35 turns the
                // text red, while 35 against 35 does not.
                if (equipData.level_limit > Helper.MainRole.RoleInfo.level)
                    _txtLvLimit.color = Color.red;
                
                // Current durability needs both spec info and table durability above zero; values
                // under 30 go red, so 29 is red and 30 is not.
                if (equipSpecInfo != null)
                {
                    if (equipData.durable > 0)
                    {
                        _txtDurability.transform.parent.gameObject.SetActive(true);
                        _txtDurability.text = FullInfo.EquipSpecInfo.durable.ToString();
                        if (FullInfo.EquipSpecInfo.durable < 30)
                            _txtDurability.color = Color.red;
                    }
                }

                // Only the first wear_part entry is named; the level and the coloured slot name
                // fill the ui_tips_part format.
                _txtPartType.text = string.Format(Language.GetStr("ui_tips_part"),
                    equipData.level,
                    string.Format(Language.GetStr("ui_font_color_Defult"),
                    Utils.GetWearPosName(equipData.wear_part[0])));

                // ShowAttr must run first because GetHeight scales its row count; SetHeight and
                // SetButtonBgSize then lay out the frame and buttons.
                attrCount = ShowAttr();
                GetHeight(attrCount);
                SetHeight();
                SetButtonBgSize();
            }
            else if (FullInfo.ItemInfo.data_id != 0)
            {
                // With no instance, every value comes from the equip table looked up by data_id.
                EquipData equipData = DataMgr.Wrapper.EquipHash.GetUnit(FullInfo.ItemInfo.data_id);
                for (int i = 0; i < Btns.Count; i++)
                {
                    ETipsBtnType btnType = Btns[i];
                    // Every slot except a Compose one is hidden, and Compose shows only for
                    // ComposeItem equipment.
                    if (btnType == ETipsBtnType.eTipsBtnType_Compose)
                    {
                        _btns[i].gameObject.SetActive(equipData.classify == (int)EquipClassify.ComposeItem);
                    }
                    else
                    {
                        _btns[i].gameObject.SetActive(false);
                    }
                }

                LoadButton();
                
                _txtJobLimit.text = Utils.GetClassesName(equipData.classes_limit);
                if(Utils.IsJobLimitByJob(equipData.classes_limit))
                    _txtJobLimit.color = Color.red;

                var itemName = Language.GetStr(equipData.name);
                _txtName.text = Utils.GetItemNameWithColor(itemName, equipData.color);

                // -1 and false pass no concrete bind state, since a table entry has none.
                _txtBind.text = Utils.GetBindTypeName(-1, false);
                
                // Shows the spec durability when spec info exists, otherwise the table's durable
                // value.
                if (equipData.durable > 0)
                {
                    _txtDurability.transform.parent.gameObject.SetActive(true);
                    if (FullInfo.EquipSpecInfo == null)
                        _txtDurability.text = equipData.durable.ToString();
                    else
                        _txtDurability.text = FullInfo.EquipSpecInfo.durable.ToString();
                }

                _txtPartType.text = string.Format(Language.GetStr("ui_tips_part"), equipData.level,
                    string.Format(Language.GetStr("ui_font_color_Defult"),
                    Utils.GetWearPosName(equipData.wear_part[0])));

                attrCount = ShowAttr();
                GetHeight(attrCount);
                SetHeight();
                SetButtonBgSize();
            }
            else
            {
                OnClear();
            }

            return attrCount;
        }

        /// <summary>
        /// 获取自适应内容高度
        /// </summary>
        private void GetHeight(int iBaseCount)
        {
            // Uniform row height: e.g. 12 rows with a 24-unit _txtLvLimit rect give _nConHeight
            // 288.
            _nConHeight = (int)(iBaseCount * _txtLvLimit.rectTransform.rect.height);
        }

        public override void OnDestroy()
        {
            // Closing a tooltip opened from the equip grid clears the panel's selected wear
            // position, if the panel still exists.
            if (IsEquipGrid && Widget<Role.EquipPanelWidget>.GetWidget() != null)
            {
                Widget<Role.EquipPanelWidget>.GetWidget().SelectWearPos = 0;
            }
        }

        private void OnClear()
        {
            // Removes every generated attribute row before IsEquipGrid is reset.
            Utils.DestroyChilds(_rootContent);
            IsEquipGrid = false;
        }

        /// <summary>
        /// Creates a section header under _rootContent that copies layout and font from
        /// _txtLvLimit. The color argument is a language key whose format wraps szContent. The Text
        /// is returned so the suit section can append its count.
        /// </summary>
        private Text DrawAttrGroup(string szName, string szContent, string color)
        {
            GameObject textObj = new GameObject(szName);
            Utils.SetParent(_rootContent, textObj.transform);
            textObj.transform.localScale = Vector3.one;
            Text dayText = textObj.AddComponent<Text>();
            var rect = dayText.transform as RectTransform;
            rect.anchorMax = _txtLvLimit.rectTransform.anchorMin;
            rect.anchorMin = _txtLvLimit.rectTransform.anchorMin;
            rect.pivot =  _txtLvLimit.rectTransform.pivot;
            dayText.fontStyle = _txtLvLimit.fontStyle;
            dayText.rectTransform.sizeDelta = _txtLvLimit.rectTransform.sizeDelta;
            dayText.fontSize = _txtLvLimit.fontSize;
            dayText.font = _txtLvLimit.font;
            dayText.text = string.Format(Language.GetStr(color), szContent);
            return dayText;
        }

        /// <summary>
        /// Plain attribute row: only font and size are copied, and szContent may already carry
        /// colour tags.
        /// </summary>
        private Text DrawAttrContent(string szObjName, string szContent)
        {
            GameObject textObj = new GameObject(szObjName);
            Utils.SetParent(_rootContent, textObj.transform);
            textObj.transform.localScale = Vector3.one;
            Text dayText = textObj.AddComponent<Text>();
            dayText.fontSize = _txtLvLimit.fontSize;
            dayText.font = _txtLvLimit.font;
            dayText.text = szContent;
            return dayText;
        }

        /// <summary>
        /// Refine row: the name goes in the parent Text, and the value in a 220×24 child Text
        /// placed 85 units to the right.
        /// </summary>
        private void DrawRefineContent(string szObjName, string szRefineName, string szRefineValue)
        {
            Text valueText = DrawAttrContent(szObjName, szRefineName);
            GameObject textObj = new GameObject();
            textObj.transform.SetParent(valueText.transform);
            textObj.transform.localScale = Vector3.one;
            Text dayText = textObj.AddComponent<Text>();
            dayText.rectTransform.sizeDelta = new Vector2(220, 24);
            dayText.transform.localPosition = new Vector3(85, 0, 0);
            dayText.fontSize = _txtLvLimit.fontSize;
            dayText.font = _txtLvLimit.font;
            dayText.text = szRefineValue;
        }

        /// <summary>
        /// Empty spacer row laid out like _txtLvLimit, carrying a 2-unit-high clone of _bgLine at x
        /// -13. Callers count it as one row.
        /// </summary>
        private void DrwaLine()
        {
            GameObject textObj = new GameObject("TextSpace");
            Utils.SetParent(_rootContent, textObj.transform);
            textObj.transform.localScale = Vector3.one;
            Text dayText = textObj.AddComponent<Text>();
            var rect = dayText.transform as RectTransform;
            rect.anchorMax = _txtLvLimit.rectTransform.anchorMin;
            rect.anchorMin = _txtLvLimit.rectTransform.anchorMin;
            rect.pivot = _txtLvLimit.rectTransform.pivot;
            dayText.rectTransform.sizeDelta = _txtLvLimit.rectTransform.sizeDelta;
            dayText.text = "";
            GameObject lineObj = Instantiate(_bgLine.gameObject) as GameObject;
            lineObj.SetActive(true);
            Transform lineTran = lineObj.transform;
            lineTran.SetParent(dayText.transform);
            lineTran.localScale = Vector3.one;
            var lineRect = lineTran as RectTransform;
            lineRect.sizeDelta = new Vector2(lineRect.sizeDelta.x, 2);
            lineRect.localPosition = new Vector3(-13, 0, 0);
        }

        private Lannono.Logic.Culture.Role GetRole()
        {
            // A nonzero RoleId views another role; if RoleHash returns null, ShowAttr falls back
            // to the main role's equips and bar.
            if (RoleId != 0)
            {
                return RoleHash.Get(RoleId);
            }
            return Helper.MainRole;
        }

        private int ShowAttr()
        {
            int attrCount = 0;
            var role = GetRole();
            Logic.Culture.EquipHash hash = role != null ? role.Equips : Helper.MainRole.Equips;
            EquipBarHash bar = role != null ? role.EquipBar : Helper.MainRole.EquipBar;

            EquipData equipData = FullInfo.GetEquipData();
            ItemData itemData = FullInfo.GetData();
            // Returns before the content is destroyed when there is neither an instance id nor a
            // data id.
            if (FullInfo.ItemInfo.id == 0 && FullInfo.ItemInfo.data_id == 0)
            {
                return 0;
            }

            const string tone = "ui_font_color_Blue";
            // Every call rebuilds the whole list, so earlier rows are destroyed first.
            Utils.DestroyChilds(_rootContent);

            // Without item data the limit and base sections are skipped entirely.
            if (itemData != null)
            {
                // The section appears only if some limit has a nonzero type and a positive value.
                if (equipData.attr_point_limits.Where(e => e.type != 0 && e.val > 0).Count() > 0)
                {
                    DrwaLine(); ++attrCount;
                    DrawAttrGroup("BaseAttrLimit", Language.GetStr("ui_tips_attrlimit"), tone); ++attrCount;
                    // Limits are checked against the main role's attributes, even when RoleId
                    // points to another role.
                    var baseInfo = Helper.MainRole.RoleAttr;

                    string str = "";
                    for (int i = 0; i < equipData.attr_point_limits.Count; i++)
                    {
                        bool overstep = false;
                        // Types 1 to 4 compare strength, agility, spirit and magic; any other type
                        // never counts as overstepped.
                        if (equipData.attr_point_limits[i].type == 1)
                        {
                            overstep = baseInfo.strength < equipData.attr_point_limits[i].val;
                        }
                        else if (equipData.attr_point_limits[i].type == 2)
                        {
                            overstep = baseInfo.agility < equipData.attr_point_limits[i].val;
                        }
                        else if (equipData.attr_point_limits[i].type == 3)
                        {
                            overstep = baseInfo.spirit < equipData.attr_point_limits[i].val;
                        }
                        else if (equipData.attr_point_limits[i].type == 4)
                        {
                            overstep = baseInfo.magic < equipData.attr_point_limits[i].val;
                        }

                        // Only positive limits are printed. An unmet one is red inline, e.g.
                        // strength 50 against a role strength of 40; a met one uses the yellow
                        // format.
                        if (equipData.attr_point_limits[i].val > 0)
                        {
                            if (overstep)
                            {
                                str += "<color=#FF0000FF>" + Utils.GetAttrStr(equipData.attr_point_limits[i].type) + string.Format("{0}</color> ", equipData.attr_point_limits[i].val);
                            }
                            else
                            {
                                str += Utils.GetAttrStr(equipData.attr_point_limits[i].type) + string.Format(Language.GetStr("ui_font_color_Yellow"), string.Format("{0} ", equipData.attr_point_limits[i].val));
                            }
                        }
                    }
                    // Each entry ends with a space, so the trailing one is trimmed before the row
                    // is drawn.
                    str = str.Trim();
                    DrawAttrContent("BaseAttrLimit", str);
                }
            }

            if (itemData != null)
            {
                DrwaLine(); ++attrCount;
                DrawAttrGroup("BaseInfo", Language.GetStr("ui_tips_baseattr"), tone); ++attrCount;
                List<EquipAttr> attrs = null;
                // Precomputed BaseAttrs are used when present; otherwise they come from the equip
                // hash at level 0.
                if (FullInfo.BaseAttrs == null)
                {
                    attrs = new List<EquipAttr>();
                    hash.GetEquipAttrs(attrs, FullInfo.ItemInfo.data_id, 0, false);
                }
                else
                {
                    attrs = FullInfo.BaseAttrs;
                }
                // Each base attribute adds one row to the count.
                attrCount += attrs.Count;
                for (int i = 0; i < attrs.Count; ++i)
                {
                    DrawAttrContent("base_" + i, Utils.GetAttrValueStr(attrs[i].type,
                        Language.GetStr("ui_font_color_Defult"), attrs[i].val));
                }
            }

            if (FullInfo.EquipSpecInfo != null)
            {
                // The upgrade section appears only for strength level 1 or higher.
                if (FullInfo.EquipSpecInfo.strength_level > 0)
                {
                    DrwaLine(); ++attrCount; 
                    DrawAttrGroup("UpgradeInfo", Language.GetStr("ui_tips_upgrade"), tone); ++attrCount;
                    List<EquipAttr> attrs = null;
                    if (FullInfo.StrengthAttrs == null)
                    {
                        attrs = new List<EquipAttr>();
                        // Wings worn in the wing slot use the wing upgrade table, other wings use
                        // equip attributes at the strength level, and amulets use their own table.
                        // Any other classify leaves the list empty, so only the line and header
                        // appear.
                        if (itemData.classify == (int)EquipClassify.Wing)
                        {
                            if (equipData.wear_part[0] == (int)EquipPart.Equip_Wing)
                            {
                                hash.GetWingUpgradeAttr(attrs, FullInfo.ItemInfo.data_id, FullInfo.EquipSpecInfo.strength_level);
                            }
                            else
                            {                               
                                hash.GetEquipAttrs(attrs, FullInfo.ItemInfo.data_id, FullInfo.EquipSpecInfo.strength_level, true);
                            }
                        }
                        else if (itemData.classify == (int)EquipClassify.Amulet)
                        {
                            hash.GetAmuletUpgradeAttr(attrs,FullInfo.ItemInfo.data_id, FullInfo.EquipSpecInfo.strength_level);
                        }
                    }
                    else
                    {
                        attrs = FullInfo.StrengthAttrs;
                    }
                    attrCount += attrs.Count;
                    foreach (EquipAttr attr in attrs)
                    {
                        DrawAttrContent("UpgradeAttr_" + attr.type, Utils.GetAttrValueStr(attr.type,
                            Language.GetStr("ui_font_color_Yellow"), attr.val));
                    }
                }
            }

            int refineCount = FullInfo.GetEquipData().max_refine_num;
            // One row per refine slot. With max_refine_num 3 and one refine entry, slot 0 shows
            // its name and value and slots 1 and 2 show the brown not-active text.
            if (refineCount > 0 && FullInfo.EquipSpecInfo != null)
            {
                DrwaLine(); ++attrCount; 
				DrawAttrGroup("RefineInfo", Language.GetStr("ui_tips_refine"), tone); ++attrCount;
                attrCount += refineCount;

                Language.GetStr("ui_refine_" + FullInfo.EquipSpecInfo.refine_infos.Count);
                for (int i = 0; i < refineCount; i++)
                {
                    if (i + 1 > FullInfo.EquipSpecInfo.refine_infos.Count)
                    {
                        var notactive = string.Format(Language.GetStr("ui_font_color_Brown"), Language.GetStr("ui_tips_refine_notactive"));
                        DrawAttrContent("Refine_" + i, notactive);
                    }
                    else
                    {
                        var refineInfo = FullInfo.EquipSpecInfo.refine_infos[i];
                        var refineName = Utils.GetRefineName(refineInfo.data_id, refineInfo.level);
                        var refineValue = Utils.GetRefineVal(refineInfo.data_id, refineInfo.level);
                        DrawRefineContent("Refine_" + i, refineName, refineValue);
                    }
                }
            }

            // Suit id 0 means no suit, and the section is skipped.
            int suitId = FullInfo == null ? 0 : FullInfo.GetEquipData().suit_id;
            List<DataIdCount> suitList = suitId == 0 ? null : SuitHash.GetSuitCount(suitId);
            if (suitList != null && suitList.Count > 0)
            {
                DrwaLine(); ++attrCount;
                var text = DrawAttrGroup("SuitInfo", Language.GetStr("ui_tips_suit"), tone); ++attrCount;
                attrCount += suitList.Count;
                int suitCount = 0;
                List<int> equipIds = new List<int>();
                // Collects the data ids of what the viewed role has equipped, so GetEffectCount
                // can count the suit pieces worn.
                foreach (var grid in bar.GetValues())
                {
                    Logic.Culture.Equip equip = hash.Get(grid.equip_id, false);
                    if (equip != null)
                    {
                        equipIds.Add(equip.ItemInfo.data_id);
                    }
                }
                int equipCount = SuitHash.GetEffectCount(suitId, equipIds);
                // Each entry's data_id is a piece threshold. With 3 pieces worn and thresholds 2
                // and 4, the 2-piece bonus shows in yellow and the 4-piece bonus in gray. A
                // missing suit row stops the loop.
                foreach (var param in suitList)
                {
                    EquipSuitData suitData = DataMgr.Wrapper.SuitHash.GetUnit(suitId, param.data_id);
                    if (suitData == null)
                    { break; }
                    suitCount = suitData.max_count;
                    List<EquipAttr> attrs = new List<EquipAttr>();
                    DataMgr.Wrapper.SuitHash.GetEquipSuitAttrs(suitData, attrs);
                    string suitStr = "";
                    if (equipCount >= param.data_id)
                    {
                        suitStr = string.Format(Language.GetStr("ui_tips_suitparam"), param.data_id);
                        foreach (var attr in attrs)
                        {
                            var appendStr = " " + Utils.GetAttrValueStr(attr.type, Language.GetStr("ui_font_color_Yellow"), attr.val);
                            suitStr += appendStr;
                        }
                    }
                    else
                    {
                        suitStr = string.Format(Language.GetStr("ui_tips_notsuitparam"), param.data_id);
                        foreach (var attr in attrs)
                        {
                            var appendStr = " " + Utils.GetAttrValueStr(attr.type, Language.GetStr("ui_font_color_Gray"), attr.val, true);
                            suitStr += appendStr;
                        }
                    }
                    DrawAttrContent("Suit_" + param.count, suitStr);
                }
                // suitCount holds max_count from the last entry read, so the header gains e.g.
                // "(3/6)".
                string countStr = string.Format(Language.GetStr("ui_font_color_Yellow"), string.Format("({0}/{1})", equipCount, suitCount));
                text.text += countStr;
            }

            // Empty trailing row that also adds to the count, leaving room below the last line.
            DrawAttrContent("SpaceLine", "");
            ++attrCount;
            RectTransform rectTran = _rootScrollView as RectTransform;

            // The scroll view height is reset on each rebuild, independent of the row count.
            rectTran.sizeDelta = new Vector2(rectTran.sizeDelta.x, Max_Content_Height);

            _rootScrollView.Find("Viewport").GetComponent<Image>().raycastTarget = false;

            return attrCount;
        }

        /// <summary>
        /// The frame height is fixed to Max_ETips_Height; otherHight has no effect here.
        /// </summary>
        protected override void SetHeight(int otherHight = 0)
        {
            _bg.rectTransform.sizeDelta = new Vector2(_bg.rectTransform.sizeDelta[0], Max_ETips_Height);
        }
        /// <summary>
        /// Adds nothing to the base click handling.
        /// </summary>
        protected override void OnClick(int i)
        {
            base.OnClick(i);
        }
    }
}
