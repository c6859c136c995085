/*
 * Builds the shared part of an item or equipment tooltip popup. It creates one button prefab for
 * each entry in Btns, labels the buttons from language keys, stacks the visible ones vertically,
 * sizes the background and turns a click into a game request or a new panel. A subclass first
 * fills Btns and its own text references, then calls OnInit. On each refresh it calls LoadInfo,
 * sets each button active or not, then calls LoadButton, SetHeight and SetButtonBgSize. Btns,
 * _btns and _btnTexts share indices, so button i always runs the action in Btns[i], and FullInfo
 * feeds both the display and the click handling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Base;
using Lannono.UI.Base;
using Lannono.Logic.Culture;
using Lannono.UI.Common;
using Lannono.UI.Culture.Role;
using Lannono.Proto.CS;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using Lannono.UI.Trade;
using Lannono.UI.Social.Chat;

namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// 操作类型
    /// </summary>
    public enum ETipsBtnType
    {
        /// <summary>
        /// Min is 0 and the entries after it count up from 1, so Use is 1 and DurableFix is 14;
        /// GetOperateStr depends on this order.
        /// </summary>
        eTipsBtnType_Min = 0,
        eTipsBtnType_Use, //使用物品
        eTipsBtnType_Wear, //穿戴
        eTipsBtnType_UnWear, //脱下
        eTipsBtnType_Upgrade, //升级
        eTipsBtnType_Compose, //合成
        eTipsBtnType_Refine, //精炼
        eTipsBtnType_Sale, //售卖
        eTipsBtnType_Resolve, //分解
        eTipsBtnType_CancelSale,//取消上架
        eTipsBtnType_Revert, //拆分还原
        eTipsBtnType_HP,
        eTipsBtnType_MP,
        eTipsBtnType_Send, //发送到聊天界面
        eTipsBtnType_DurableFix,//装备耐久度维修

        eTipsBtnType_Max = 100
    }


    /// <summary>
    /// 操作弹框基类
    /// </summary>
    public class BaseTips : HotFixBase
    {
        /// <summary>
        /// 是否装备栏里的装备
        /// </summary>
        public bool IsEquipGrid = false;

        //操作按钮列表
        public List<ETipsBtnType> Btns = new List<ETipsBtnType>();

        //是否不显示按钮（用于聊天信息展示)
        public bool IsNoBtn = false;

        //上个tips遗留高度
        protected int nTipsTopHeight = 200;

        //名称
        protected Text _txtName;
        //等级限制
        protected Text _txtLvLimit;
        //个别效果的背景
        protected Image _bg;

        //格子
        protected TipsBagGridWidget _grid;
        //按钮列表
        protected List<Button> _btns;
        //按钮文字
        protected List<Text> _btnTexts;

        /// <summary>
        /// SetHeight clamps the computed popup height into this range, and Clear resets the
        /// background to the minimum.
        /// </summary>
        protected const int Min_ItemTips_Height = 400; //弹框最小高度
        protected const int Max_ItemTips_Height = 645; //弹框最大高度
        /// <summary>
        /// A subclass sets this from its content, such as the description's preferred height,
        /// before calling SetHeight.
        /// </summary>
        protected int _nConHeight = 0; //内部的高度

        protected Transform _btnRoot;  //按钮根节点
        /// <summary>
        /// Must be set before LoadInfo or OnClick; a nonzero ItemInfo.id means an owned item, while
        /// only a nonzero data_id means a template-only display.
        /// </summary>
        public Logic.Culture.Equip FullInfo; //出入信息 

        //事件点击操作
        public Action OnClickEvent { get; set; }

        public ulong RoleId { get; set; }

        /// <summary>
        /// 获取装备操作按钮状态对应的字符串
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetOperateStr(ETipsBtnType type)
        {
            // The loop stops before DurableFix, so DurableFix and Max do not match and fall
            // through to the unknown label, while Min matches itself.
            for (ETipsBtnType i = ETipsBtnType.eTipsBtnType_Min; i < ETipsBtnType.eTipsBtnType_DurableFix; ++i)
            {
                if (i == type)
                {
                    // The key comes from the enum member name, lowercased; for example
                    // eTipsBtnType_Use gives "ui_etipsbtntype_use".
                    return Language.GetStr(string.Format("ui_{0}", type).ToLower());//使用物品
                }
            }

            return Language.GetStr(string.Format("ui_unknown"));//未知
        }


        /// <summary>
        /// Btns must already be filled here, because exactly one button prefab is created per entry
        /// and later code indexes _btns by the same positions as Btns.
        /// </summary>
        protected virtual void OnInit()
        {
            _txtName = Utils.FindComponent<Text>(transform, "Name");
            _txtLvLimit = Utils.FindComponent<Text>(transform, "LvLimit/content");
            _bg = Utils.FindComponent<Image>(transform, "Image");
            var itemIcon = transform.Find("ItemIcon");
            // A grid widget is built from its prefab and placed under the ItemIcon node; LoadInfo
            // later feeds it FullInfo and an id.
            var tempGo = ResourceMgr.Instantiate("Prefabs/UI/Culture/Item/BagGridWidget");
            Utils.SetParent(itemIcon, tempGo.transform);
            _grid = new TipsBagGridWidget();
            _grid.SetGameObject(tempGo);

            _btnRoot = transform.Find("ButtonList");
            _btns = new List<Button>();
            _btnTexts = new List<Text>();

            for (int i = 0; i < Btns.Count; i++)
            {
                GameObject obj = ResourceMgr.Instantiate("Prefabs/UI/Culture/BtnItem");
                obj.transform.SetParent(_btnRoot);
                var btn = obj.transform.GetComponent<Button>();
                var text = Utils.FindComponent<Text>(btn.transform, "Text");
                _btnTexts.Add(text);
                _btns.Add(btn);
                // Called after the Add so that index i is already valid in _btns.
                InitButtonEvent(i);
            }
            gameObject.SetActive(true);
        }

        //按钮初始化
        private void InitButtonEvent(int index)
        {
            if (index >= _btns.Count)
                return;
            // The lambda captures the parameter index, which is a separate value per call, so each
            // button reports its own position rather than the final loop count.
            _btns[index].onClick.AddListener(() => { OnClick(index); });
        }

        protected void Clear()
        {
            // Only the height changes; the width is kept from the current sizeDelta.
            _bg.rectTransform.sizeDelta = new Vector2(_bg.rectTransform.sizeDelta[0], Min_ItemTips_Height);
            _btnRoot.gameObject.SetActive(false);
        }

        //操作按键点击事件
        protected virtual void OnClick(int i)
        {
            // This early return and the one below skip the Clear at the end, so the buttons stay
            // shown.
            if (i >= Btns.Count)
                return;

            // The external callback runs before the item checks, so it fires even when FullInfo
            // holds no item or equipment info.
            if (OnClickEvent != null)
            {
                OnClickEvent();
            }

            if (FullInfo.ItemInfo == null && FullInfo.EquipSpecInfo == null)
                return;

            var itemHash = Helper.MainRole.Items;
            var equipHash = Helper.MainRole.Equips;

            // Btns[i] is used rather than the button itself, because button positions and actions
            // share indices.
            ETipsBtnType type = Btns[i];

            switch (type)
            {
                case ETipsBtnType.eTipsBtnType_Use:
                    {
                        //使用物品
                        var itemData = DataMgr.Wrapper.ItemHash.GetUnit(FullInfo.ItemInfo.data_id); //去掉side验证
                        if (itemData != null)
                        {
                            // Batch-usable items open a count picker that calls OnUseItem with the
                            // chosen count; any other item is used once.
                            if (itemData.can_batch_use)
                            {
                                var selectNumWidget = Widget<SelectItemNumByIdWidget>.Create("Culture/Item/SelectItemNumWidget");
                                selectNumWidget.Id = (ulong)FullInfo.ItemInfo.id;
                                selectNumWidget.OnClickEvent = OnUseItem;
                                selectNumWidget.SinkWidget(false);
                            }
                            else
                            {
                                OnUseItem((ulong)FullInfo.ItemInfo.id, 1);
                            }
                        }
                        break;
                    }

                case ETipsBtnType.eTipsBtnType_Wear:
                    {
                        //装备穿戴
                        var equip = equipHash.Get(FullInfo.ItemInfo.id, false);
                        // Amulets are the accessory branch; any other classify except plain equipment falls
                        // through and no wear request is sent.
                        if (equip != null && equip.GetData(true).classify == (int)EquipClassify.AMULET) //饰品
                        {
                            // An item opened from the equipment bar is sent with position 0.
                            if (IsEquipGrid == true)
                            {
                                Helper.MainRole.EquipBar.WearEquipReq((ulong)FullInfo.ItemInfo.id, 0);
                            }
                            else
                            {
                                // The free slot is the default; a valid slot selected in an open,
                                // active amulet panel replaces it.
                                int freePos = Helper.MainRole.EquipBar.GetFreeWearPos((ulong)FullInfo.ItemInfo.id);
                                var amuletPanelWidget = Widget<AmuletPanelWidget>.GetWidget();

                                //有选中的装备格子
                                if (amuletPanelWidget != null
                                    && amuletPanelWidget.IsActive
                                    && EquipBarHash.IsValidAmuletPos(amuletPanelWidget.SelectWearPos))
                                {
                                    freePos = amuletPanelWidget.SelectWearPos;
                                }

                                Helper.MainRole.EquipBar.WearEquipReq((ulong)FullInfo.ItemInfo.id, freePos);
                            }

                        }
                        else if (equip != null && equip.GetData(true).classify == (int)ItemType.EQUIP) //非饰品
                        {
                            if (IsEquipGrid == true)
                            {
                                Helper.MainRole.EquipBar.WearEquipReq((ulong)FullInfo.ItemInfo.id, 0);
                            }
                            else
                            {
                                // The free slot is kept unless the open equipment panel has a
                                // non-amulet slot selected that this equipment's wear_part lists.
                                int freePos = Helper.MainRole.EquipBar.GetFreeWearPos((ulong)FullInfo.ItemInfo.id);

                                //是否有选中的装备格子
                                var equipPanelWidget = Widget<EquipPanelWidget>.GetWidget();
                                var equipData = DataMgr.Wrapper.EquipHash.GetUnit(FullInfo.ItemInfo.data_id, false);

                                if (equipPanelWidget != null
                                    && equipPanelWidget.IsActive
                                    && EquipBarHash.IsValidEquipPosExcludeAmulet(equipPanelWidget.SelectWearPos)
                                    && equipData != null
                                    && equipData.wear_part.Contains(equipPanelWidget.SelectWearPos))
                                {
                                    // Even a valid weapon slot selection is ignored, so the free
                                    // position from GetFreeWearPos is sent instead.
                                    if (equipPanelWidget.SelectWearPos != (int)EEquipBarPos.eEEquipBarPos_Wepon)
                                    {
                                        freePos = equipPanelWidget.SelectWearPos;
                                    }
                                }
                                Helper.MainRole.EquipBar.WearEquipReq((ulong)FullInfo.ItemInfo.id, freePos);
                            }


                        }
                        break;
                    }

                case ETipsBtnType.eTipsBtnType_Upgrade:
                    {
                        //升级
                        var widget = Widget<MainTopWidget>.Create("Common/TopWidget");
                        widget.Title = Language.GetStr("ui_text_smithing");
                        widget.PushLayout(false);
                        var tab = Widget<SmithingTabWidget>.Create("Common/LeftTabWidget");
                        tab.SelectId = (ulong)FullInfo.ItemInfo.id;
                        tab.SelectTab = 0;
                        tab.SetTabIdx(TabIdx.First);
                        tab.SinkWidget(false);

                        break;
                    }

                case ETipsBtnType.eTipsBtnType_Refine:
                    {
                        //精炼
                        var widget = Widget<MainTopWidget>.Create("Common/TopWidget");
                        widget.Title = Language.GetStr("ui_text_smithing");
                        widget.PushLayout(false);
                        var tab = Widget<SmithingTabWidget>.Create("Common/LeftTabWidget");
                        tab.SelectId = (ulong)FullInfo.ItemInfo.id;
                        tab.SelectTab = 1;
                        tab.SetTabIdx(TabIdx.Second);
                        tab.SinkWidget(false);

                        break;
                    }

                case ETipsBtnType.eTipsBtnType_Sale:
                    {
                        //售卖

                        var saleItem = Widget<SaleItemWidget>.Create("");
                        saleItem.Id = FullInfo.ItemInfo.id;
                        saleItem.SinkWidget(false);

                        // The sale widget is moved onto the top canvas and its local z is set to 0
                        // after the move, while x and y are kept.
                        saleItem.transform.SetParent(UIRoot.GetCanvas(CanvasLevel.Top));
                        saleItem.transform.localPosition = new Vector3(saleItem.transform.localPosition.x, saleItem.transform.localPosition.y, 0);
                        break;
                    }

                case ETipsBtnType.eTipsBtnType_Resolve:
                    {
                        //分解
                        var widget = Widget<MainTopWidget>.Create("Common/TopWidget");
                        widget.Title = Language.GetStr("ui_text_smithing");
                        widget.PushLayout(false);
                        var tab = Widget<SmithingTabWidget>.Create("Common/LeftTabWidget");
                        tab.SelectId = (ulong)FullInfo.ItemInfo.id;
                        tab.SelectTab = 3;
                        tab.SetTabIdx(TabIdx.Four);
                        tab.SinkWidget(false);

                        break;
                    }

                case ETipsBtnType.eTipsBtnType_HP:
                case ETipsBtnType.eTipsBtnType_MP:
                    {
                        // HP and MP share one branch; nPos is the default potion slot for
                        // whichever button was pressed.
                        int nPos = 0;
                        if (Btns[i] == ETipsBtnType.eTipsBtnType_HP)
                        {
                            nPos = (int)ItemSkillBarPos.eItemSkillBarPos_DefaultHP;
                        }
                        else
                        {
                            nPos = (int)ItemSkillBarPos.eItemSkillBarPos_DefaultMP;
                        }

                        if (itemHash.Gets().ContainsKey((ulong)FullInfo.ItemInfo.id))
                        {
                            int pos = Helper.MainRole.ItemSkillBar.GetSkillSlotPos(FullInfo.ItemInfo.data_id);

                            // If the item already sits in another nonzero slot, the skill
                            // currently in the target slot is moved to that old slot, which swaps
                            // the two, and then this item is placed in nPos. Position 0 is treated
                            // as not slotted.
                            if (pos != 0 && pos != nPos)
                            {
                                int itemId = Helper.MainRole.ItemSkillBar.GetSkillIDByPos(nPos);
                                Helper.MainRole.Skills.ReqUpdateSkillSlot(SkillSlotType.SkillSlotType_Item, itemId, pos);
                                //更换格子
                            }
                            //装配重新上去
                            Helper.MainRole.Skills.ReqUpdateSkillSlot(SkillSlotType.SkillSlotType_Item, FullInfo.ItemInfo.data_id, nPos);

                            // The success prompt is shown as soon as the requests are sent; it
                            // does not wait for a server reply.
                            PromptBoxMgr.Open(Language.GetStr("药水栏设置成功!"));
                        }

                        break;
                    }

                case ETipsBtnType.eTipsBtnType_Send:
                    {
                        // Sharing only works while a chat main widget exists; otherwise the click
                        // does nothing beyond the Clear below.
                        var chatMainWidget = Widget<ChatMainWidget>.GetWidget();
                        if (chatMainWidget != null)
                        {
                            chatMainWidget.ShareItem(FullInfo);
                        }
                        break;
                    }

                case ETipsBtnType.eTipsBtnType_DurableFix:
                    {
                        OnDurableFix();
                        break;
                    }
            }

            // After any handled action the background returns to its minimum height and the button
            // list is hidden.
            Clear();
        }

        //数据材料维修
        private void OnDurableFix()
        {
            // No repair request is sent; this only dispatches a system prompt event with a
            // message.
            EvtDispatcher.Dispatch((uint)EClientEvent.eClientEvent_MainSystemPromt,
                Language.GetStr("前往NPC处修理装备！"), 0);
        }

        private void OnUseItem(ulong id, int count)
        {
            Helper.MainRole.Items.ItemUseReq(id, count);
        }

        private void OnYesDelItem(bool isOk)
        {
            // Only a confirmed answer sends the delete request for the current item's id.
            if (!isOk) return;
            Helper.MainRole.Items.ReqDelItem((ulong)FullInfo.ItemInfo.id);
        }

        protected void LoadButton()
        {

            // Nothing to lay out if OnInit has not run or Btns was empty.
            if (_btns == null || _btns.Count <= 0)
            {
                return;
            }

            int nShowCount = 0;

            for (int i = 0; i < _btns.Count; i++)
            {
                // Hidden buttons take no slot, so the visible ones stack with no gaps.
                if (_btns[i].gameObject.activeSelf)
                {
                    //按钮位置
                    //每个按钮大小应该一致
                    RectTransform _btnRootRect = _btnRoot as RectTransform;
                    RectTransform _btnBtsRect = _btns[i].transform as RectTransform;
                    // Each button is centred horizontally and its y steps down 56 units per shown
                    // button; for example, with a 300-wide root and a 200-wide button, x is 50 and
                    // the third shown button sits at y = -26 - 112 = -138.
                    _btns[i].transform.localPosition = new Vector3((_btnRootRect.rect.width - _btnBtsRect.rect.width) / 2.0f,
                         (-26 - 56 * nShowCount), 0);

                    nShowCount++;
                }
            }
        }

        //读取内容
        protected void LoadInfo()
        {
            // An owned item (id nonzero) shows the full button setup, a template with only data_id
            // gets labels but no activation of the root, and neither set clears the popup.
            if (FullInfo.ItemInfo.id != 0)
            {
                var itemData = DataMgr.Wrapper.ItemHash.GetUnit(FullInfo.ItemInfo.data_id);
                if (itemData == null)
                    return;

                _txtLvLimit.text = itemData.level_limit.ToString();
                // The level text is turned red when the requirement is above the main role's
                // current level.
                if (itemData.level_limit > Helper.MainRole.RoleInfo.level)
                {
                    _txtLvLimit.color = Color.red;
                }

                if (_grid != null)
                {
                    _grid.FullInfo = FullInfo;
                    _grid.Id = (ulong)FullInfo.ItemInfo.id;
                }

                // IsNoBtn hides the whole list even when Btns has entries.
                if (Btns.Count == 0 || IsNoBtn == true)
                {
                    _btnRoot.gameObject.SetActive(false);
                }
                else
                {
                    _btnRoot.gameObject.SetActive(true);
                    //设置按钮状态
                    for (int j = 0; j < _btnTexts.Count; j++)
                    {
                        if (j < Btns.Count)
                        {
                            _btnTexts[j].text = GetOperateStr(Btns[j]);
                            // For an item opened from the equipment bar, the Wear slot is
                            // relabelled as UnWear, while its click still runs the Wear branch
                            // with position 0.
                            if (Btns[j] == ETipsBtnType.eTipsBtnType_Wear && IsEquipGrid == true)
                            {
                                _btnTexts[j].text = GetOperateStr(ETipsBtnType.eTipsBtnType_UnWear);
                            }
                        }
                    }
                }
            }
            else if (FullInfo.ItemInfo.data_id != 0)
            {
                var itemData = DataMgr.Wrapper.ItemHash.GetUnit(FullInfo.ItemInfo.data_id);

                _txtLvLimit.text = itemData.level_limit.ToString();
                if (itemData.level_limit > Helper.MainRole.RoleInfo.level)
                {
                    _txtLvLimit.color = Color.red;
                }

                if (_grid != null)
                {
                    _grid.FullInfo = FullInfo;
                    // A template has no instance id, so the grid is given the data_id instead.
                    _grid.Id = (ulong)FullInfo.ItemInfo.data_id;
                }

                // Here the button root is only turned off, never on, so the labels below show only
                // if the root is already active.
                if (Btns.Count == 0 || IsNoBtn == true)
                {
                    _btnRoot.gameObject.SetActive(false);
                }
                else
                {
                    //设置按钮状态
                    for (int j = 0; j < _btnTexts.Count; j++)
                    {
                        if (j < Btns.Count)
                        {
                            _btnTexts[j].text = GetOperateStr(Btns[j]);
                        }

                    }
                }
            }
            else
            {
                // The popup is reset to minimum height with no buttons.
                Clear();
            }
        }

        //刷新弹框高度 0背景高度 1动态计算
        protected virtual void SetHeight(int otherHight = 0)
        {
            // For example, 200 + 150 = 350 is raised to 400, 200 + 500 = 700 is cut to 645, and an
            // otherHight of 700 then overrides the cap and gives 700.
            int nHeight = nTipsTopHeight + _nConHeight;
            nHeight = nHeight < Min_ItemTips_Height ? Min_ItemTips_Height : nHeight;
            nHeight = nHeight > Max_ItemTips_Height ? Max_ItemTips_Height : nHeight;
            nHeight = otherHight > nHeight ? otherHight : nHeight;
            _bg.rectTransform.sizeDelta = new Vector2(_bg.rectTransform.sizeDelta[0], nHeight);
        }

        //刷新按钮背景大小
        protected void SetButtonBgSize()
        {
            // 44 units of padding plus 56 per active button; for example, three active buttons
            // give 44 + 168 = 212, which matches the 56-unit step in LoadButton.
            int nHeight = 44;
            for (int i = 0; i < Btns.Count; i++)
            {
                // This indexes _btns by Btns positions, which matches because OnInit creates one
                // button per Btns entry.
                if (_btns[i].gameObject.activeSelf)
                    nHeight += 56;
            }

            Image btns = _btnRoot.GetComponent<Image>();
            btns.rectTransform.sizeDelta = new Vector2(btns.rectTransform.sizeDelta[0], nHeight);
        }
    }

}
