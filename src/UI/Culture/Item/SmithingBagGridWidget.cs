/*
 * Bag cell for the smithing and decomposition pages that also keeps the decompose panel's
 * selection up to date. While that panel is open, a click adds the item to or removes it from
 * _needDecomposeGoods and _needDecomposeGoodIDs and flips the marker made by AddDecomposeChoose,
 * and the count shows chosen over owned. EQUIP_CHOOSENUM rewrites the count for the panel's
 * current item, and EQUIP_SELECT_DECOMPOSE resets one cell.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.UI.Base;
using Lannono.UI.Culture.Equip;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Item
{
    //可重铸铸造
    public class SmithingBagGridWidget : BaseEquipBagGridWidget<SmithingBagGridWidget>, IGrid
    {
        /// <summary>
        /// Stays null unless AddDecomposeChoose ran while the panel was open; in that case OnClick
        /// skips the marker and GridRrfresh does nothing.
        /// </summary>
        private Transform _isChoose;

        /// <summary>
        /// 唤醒
        /// </summary>
        public override void Awake()
        {
            // Both events are subscribed in Awake and removed in OnDestroy, so every live cell
            // receives both.
            base.Awake();
            EvtDispatcher.Register(EvtID.EQUIP_CHOOSENUM, ChangeGoodCount);
            EvtDispatcher.Register(EvtID.EQUIP_SELECT_DECOMPOSE, GridRrfresh);
        }

        /// <summary>
        /// 销毁，能保证被执行
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove(EvtID.EQUIP_CHOOSENUM, ChangeGoodCount);
            EvtDispatcher.Remove(EvtID.EQUIP_SELECT_DECOMPOSE, GridRrfresh);
        }

        //背包分解道具数量变化
        private void ChangeGoodCount(object obj)
        {          
            var decomposePanelWidget = Widget<DeComposePanelWidget>.GetWidget();
            if (decomposePanelWidget != null && decomposePanelWidget.gameObject.activeSelf)
            {
                // Only the cell matching the panel's current _id updates, and only for stacks
                // larger than one. The int payload is the chosen amount, e.g. 3 of 10 shows
                // "3/10".
                if (_txtCount != null &&
                _txtCount.gameObject.activeSelf &&
                Id == decomposePanelWidget._id &&
                _full.ItemInfo.overlap_count > 1)
                {
                    _txtCount.text = $"{(int) obj}/{_full.ItemInfo.overlap_count}";
                }
            }
        }

        /// <summary>
        /// 设置数量
        /// </summary>
        protected override void SetCount()
        {
            // Runs after the base count so that, while the panel is open, this text replaces it;
            // when the panel is closed, the base text stays.
            base.SetCount();
            var decomposePanelWidget = Widget<DeComposePanelWidget>.GetWidget();
            if (decomposePanelWidget != null && decomposePanelWidget.gameObject.activeSelf)
            {
                if (_full != null && _full.ItemInfo != null && _full.ItemInfo.overlap_count > 1 && Id != 0)
                {
                    // A selected stack shows the amount stored in the panel, and an unselected one
                    // shows its full size; e.g. 4 chosen of 10 gives "4/10", and unselected gives
                    // "10/10".
                    var count = decomposePanelWidget.DescomposeListIsContainGood(Id)
                        ? decomposePanelWidget._needDecomposeGoods[Id]
                        : _full.ItemInfo.overlap_count;
                    _txtCount.text = $"{count}/{_full.ItemInfo.overlap_count}";
                }
                else
                {
                    _txtCount.text = string.Empty;
                }
            }
        }

        /// <summary>
        /// 为网格添加分解选择部件
        /// </summary>
        public void AddDecomposeChoose(ulong id)
        {
            // Each call instantiates one more marker prefab under the child named decomposePos.
            var decomposePanelWidget = Widget<DeComposePanelWidget>.GetWidget();
            if (decomposePanelWidget != null && decomposePanelWidget.gameObject.activeSelf)
            {
                var decomposeDemo =
                    ResourceMgr.Instantiate("Prefabs/UI/Culture/Equip/DecomposeChoose");
                Utils.SetParent(transform.Find("decomposePos"), decomposeDemo.transform);
                _isChoose = decomposeDemo.transform.Find("IsChoose");
                // The marker starts from the panel's list, so the flip in OnClick keeps it
                // matching the selection.
                _isChoose.gameObject.SetActive(decomposePanelWidget.DescomposeListIsContainGood(id));
            }
        }

        /// <summary>
        /// 设置标签
        /// </summary>
        protected override void SetTag()
        {
            //已穿戴
            if (IsWeared())
            {
                _txTag.text = DataMgr.Wrapper.Language.GetStr("ui_bagitem_hasequiped");
                if (!_bgTag.gameObject.activeSelf)
                    _bgTag.gameObject.SetActive(true);
            }
            else if (_bgTag.gameObject.activeSelf)
            {
                _bgTag.gameObject.SetActive(false);
            }
        }


        #region override

        /// <summary>
        /// 左侧单击
        /// </summary>
        protected override void OnClick()
        {
            OnClickGrid?.Invoke(Id);
            // The marker flips whether or not the panel is open.
            if (_isChoose != null)
                _isChoose.gameObject.SetActive(!_isChoose.gameObject.activeSelf);
            var decomposePanelWidget = Widget<DeComposePanelWidget>.GetWidget();
            if (decomposePanelWidget != null && decomposePanelWidget.gameObject.activeSelf)
            {
                // A second click on a selected item removes it and records its Id in _modifiedID.
                if (decomposePanelWidget._needDecomposeGoods.ContainsKey(Id))
                {
                    decomposePanelWidget._needDecomposeGoods.Remove(Id);
                    decomposePanelWidget._needDecomposeGoodIDs.Remove(Id);
                    decomposePanelWidget._modifiedID.Add(Id);
                }
                else
                {
                    if (Id != 0)
                    {
                        // Ids that are not found in the main role's Items are added with a count
                        // of 1.
                        int count = 1;
                        if (Helper.MainRole.Items.Gets().ContainsKey(Id))
                        {
                            // A stack that was never deselected goes in whole; after a deselect it
                            // uses the panel's Ud.NowNum. For example, a stack of 8 enters as 8 on
                            // the first click, leaves on the second, and re-enters with Ud.NowNum
                            // on the third.
                            count = !decomposePanelWidget._modifiedID.Contains(Id)
                                ? Helper.MainRole.Items.Get(Id).ItemInfo.overlap_count
                                : decomposePanelWidget.Ud.NowNum;
                        }
                        decomposePanelWidget._needDecomposeGoods.Add(Id, count);
                        decomposePanelWidget._needDecomposeGoodIDs.Add(Id);
                        if (decomposePanelWidget._modifiedID.Contains(Id))
                        {
                            decomposePanelWidget._modifiedID.Remove(Id);
                        }
                    }
                    
                }

                // _isOnly is true when zero or one item is selected.
                decomposePanelWidget._isOnly = decomposePanelWidget._needDecomposeGoods.Count > 1 ? false : true;
            }
        }

        /// <summary>
        /// The payload is an item id. Only the matching cell that has a marker resets to its full
        /// count, deselects and hides the marker.
        /// </summary>
        private void GridRrfresh(object obj)
        {
            if (_isChoose != null)
            {
                if ((ulong) obj == Id)
                {

                    if (_full != null && _full.ItemInfo != null && _full.ItemInfo.overlap_count > 1)
                    {
                        _txtCount.text = $"{_full.ItemInfo.overlap_count}/{_full.ItemInfo.overlap_count}";
                    }
                    else
                    {
                        _txtCount.text = string.Empty;
                    }
                    // The parent must have a ToggleGroup. Switch-off is allowed only for this
                    // assignment, because a group that forbids it keeps its last toggle on; the
                    // rule is then restored.
                    transform.parent.gameObject.GetComponent<ToggleGroup>().allowSwitchOff = true;
                    Tog.isOn = false;
                    transform.parent.gameObject.GetComponent<ToggleGroup>().allowSwitchOff = false;
                    _isChoose.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 显示提示
        /// </summary>
        protected override void ShowTips()
        {
            BagTips.Open(GetFullInfo(), false, true);
        }
        #endregion
    }
}
