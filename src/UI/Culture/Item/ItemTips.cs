/*
 * Shows a tooltip for a bag item: name, description, type, bind state, class limit and which of
 * six fixed buttons appear. Awake finds the text fields, registers the buttons in Btns and then
 * calls the base OnInit, which needs Btns already filled. Refresh relies on the base LoadInfo for
 * the level, grid and button labels. It then either fully sets up an owned item (id set) with
 * button visibility, layout and heights, or shows only the static data of a template (only data_id
 * set) and leaves the buttons alone.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Lannono.UI.Base;
using Lannono.Logic.Culture;
using Lannono.UI.Social.Chat;
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Culture.Item
{
    public class ItemTips : BaseTips
    {
        /// <summary>
        /// 描述
        /// </summary>
        private Text m_lbDesc;

        /// <summary>
        /// 类型
        /// </summary>
        private Text m_lbType;
        /// <summary>
        /// 职业限制
        /// </summary>
        private Text _jobLimit;
        /// <summary>
        /// 分割线
        /// </summary>
        private Image m_Line;
        /// <summary>
        /// 绑定否
        /// </summary>
        private Text m_lbBind;

        public override void Awake()
        {
            // 初始化 ui
            m_lbBind = Utils.FindComponent<Text>(transform, "Bind/content");
            m_lbDesc = Utils.FindComponent<Text>(transform, "Desc");
            m_lbType = Utils.FindComponent<Text>(transform, "Type/content");
            _jobLimit = Utils.FindComponent<Text>(transform, "JobLimit/content");
            m_Line = Utils.FindComponent<Image>(transform, "Line");

            // This value is added to the description height in SetHeight.
            nTipsTopHeight = 200;

            // The order here fixes each button's position in the list and its index in _btns.
            Btns.Add(ETipsBtnType.eTipsBtnType_Use);
            Btns.Add(ETipsBtnType.eTipsBtnType_Sale);
            Btns.Add(ETipsBtnType.eTipsBtnType_HP);
            Btns.Add(ETipsBtnType.eTipsBtnType_MP);
            Btns.Add(ETipsBtnType.eTipsBtnType_Send);
            Btns.Add(ETipsBtnType.eTipsBtnType_Resolve);

            OnInit();
        }

        //刷新UI
        public void Refresh()
        {
            // LoadInfo runs first so that labels, the level limit and the grid are set before the
            // item-specific fields and button visibility below.
            LoadInfo();

            if (FullInfo.ItemInfo.id != 0)
            {
                var itemData = DataMgr.Wrapper.ItemHash.GetUnit(FullInfo.ItemInfo.data_id); //去掉roleId判定
                if (itemData == null)
                    return;

                string strName = DataMgr.Wrapper.Language.GetStr(itemData.name);
                _txtName.text = Utils.GetItemNameWithColor(strName, itemData.color); ;

                m_lbDesc.text = Utils.GetItemDescription(itemData.id);

                //描述转行
                m_lbDesc.text = m_lbDesc.text.Replace("\\n", "\n");

                //类型
                m_lbType.text = Utils.GetItemTypeName(itemData.classify);
                // The bind text combines the template's bind setting with this instance's is_bind
                // flag.
                m_lbBind.text = Utils.GetBindTypeName(itemData.bind, FullInfo.ItemInfo.is_bind);

                // A classes_limit of -1 hides the whole job-limit row, including its label parent.
                if (itemData.classes_limit != -1)
                {
                    _jobLimit.text = Utils.GetClassesName(itemData.classes_limit);
                    if (Utils.IsJobLimitByJob(itemData.classes_limit))
                    {
                        _jobLimit.color = Color.red;
                    }
                    else
                    {
                        // When the current job meets the limit, the class name is wrapped in a
                        // format string fetched by language key instead of being turned red.
                        _jobLimit.text = string.Format(Language.GetStr("ui_font_color_Yellow"), _jobLimit.text);
                    }
                }
                else
                {
                    _jobLimit.transform.parent.gameObject.SetActive(false);
                }


                // Each button's visibility is decided from the item data; buttons of other types
                // keep their current state.
                for (int i = 0; i < Btns.Count; i++)
                {
                    switch (Btns[i])
                    {
                        case ETipsBtnType.eTipsBtnType_Sale:
                            // Shown only when both the price value and the price type are nonzero.
                            _btns[i].gameObject.SetActive(itemData.price.val != 0 && itemData.price.type != 0);
                            break;
                        case ETipsBtnType.eTipsBtnType_HP:
                        case ETipsBtnType.eTipsBtnType_MP:
                            {
                                // The HP and MP buttons share one condition, so both appear or
                                // both hide together.
                                if (itemData.classify == 7 && itemData.can_use && (itemData.effect.type != 0))
                                {
                                    _btns[i].gameObject.SetActive(true);
                                }
                                else
                                {
                                    _btns[i].gameObject.SetActive(false);
                                }
                                break;
                            }
                        case ETipsBtnType.eTipsBtnType_Use:
                            _btns[i].gameObject.SetActive(itemData.can_use);
                            break;
                        case ETipsBtnType.eTipsBtnType_Send:
                            {
                                var chatMainWidget = Widget<ChatMainWidget>.GetWidget();
                                // Matches the Send click handler, which needs the chat main widget
                                // to exist.
                                _btns[i].gameObject.SetActive(chatMainWidget != null);
                                break;
                            }
                        case ETipsBtnType.eTipsBtnType_Resolve:
                            {
                                _btns[i].gameObject.SetActive(itemData.classify == 11);
                                break;
                            }

                    }
                }

                // Layout must follow the SetActive calls, because LoadButton places only buttons
                // that are already active.
                LoadButton();

                // preferredHeight is read after the description text and its line breaks are set,
                // so it reflects the final wrapped text.
                _nConHeight = (int)m_lbDesc.preferredHeight;
                SetHeight();

                // Resizes the button background to the same active-button count that LoadButton
                // just used.
                SetButtonBgSize();
            }
            else if (FullInfo.ItemInfo.data_id != 0)
            {
                var itemData = DataMgr.Wrapper.ItemHash.GetUnit(FullInfo.ItemInfo.data_id);
                if (itemData == null)
                    return;

                string strName = DataMgr.Wrapper.Language.GetStr(itemData.name);
                // A template takes its name colour from FullInfo's colour type rather than from
                // the item data colour.
                _txtName.text = "<color=" + Logic.Culture.Item.GetItemNameColorStr(FullInfo.GetColorType()) + ">" + strName + "</color>";

                m_lbDesc.text = Utils.GetItemDescription(itemData.id);

                //描述转行
                m_lbDesc.text = m_lbDesc.text.Replace("\\n", "\n");

                //类型
                m_lbType.text = Utils.GetItemTypeName(itemData.classify);
                // A template has no instance, so bind uses -1 and false instead of item values.
                m_lbBind.text = Utils.GetBindTypeName(-1, false);

                // No button layout runs for templates; only the popup height is updated.
                _nConHeight = (int)m_lbDesc.preferredHeight;
                SetHeight();
            }

        }

    }

}
