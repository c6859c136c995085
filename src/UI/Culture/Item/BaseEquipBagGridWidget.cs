/*
 * Adds equipment rules to the generic bag cell. A click first runs the base click and then
 * ShowTips, which opens the tips panel with the item's worn state taken from the main role's equip
 * bar. CanBeEquip checks the main role's level, class and attribute points against the item's
 * equip data, and SetLimitSprite shows the disable overlay when that check fails. SetLevel shows
 * the enhancement level.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;

namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// 装备背包网格窗口部件
    /// </summary>
    public class BaseEquipBagGridWidget<T> : BaseBagGridWidget<T> where T : BaseBagGridWidget<T>, IGrid, new()
    {
        /// <summary>
        /// 左侧单击
        /// </summary>
        protected override void OnClick()
        {
            base.OnClick();

            //显示提示
            ShowTips();
        }
        /// <summary>
        /// 显示提示
        /// </summary>
        protected override void ShowTips()
        {
            //镜头存在并需要禁止单击返回
            if (BreakClick) return;

            //判断是否穿戴
            var bIsWeared = IsWeared();

            //穿戴
            if (bIsWeared)
            {
                //打开Tips装备部件
                if(Id != 0)
                    BagTips.Open(GetFullInfo(), bIsWeared, false, false);
            }
            //未穿戴
            else
            {
                //打开Tips装备部件
                BagTips.Open(GetFullInfo(), bIsWeared, false, false);
            }
        }

        /// <summary>
        /// 是否穿戴
        /// </summary>
        /// <returns></returns>
        protected bool IsWeared()
        {
            // An item counts as worn when the main role's equip bar returns an entry for this
            // cell's Id.
            return Helper.MainRole.EquipBar.Get(Id, false) != null;
        }

        /// <summary>
        /// 物品是否可供该职业穿戴
        /// </summary>
        protected bool CanBeEquip()
        {
            // With no item data there is nothing to check, so the cell counts as equippable and
            // shows no disable overlay.
            if (_full == null || _full.ItemInfo == null)
                return true;
            int dataId = _full.ItemInfo.data_id;
            // Items with no equip table entry are never flagged as unusable.
            if (DataMgr.Wrapper.EquipHash.GetUnit(dataId, false) == null) return true;
            EquipData equipData = DataMgr.Wrapper.EquipHash.GetUnit(dataId);
            // The level check fails when the limit is above the role's level, e.g. a limit of 30
            // against level 25. A class limit of -1 accepts every class; any other value must
            // equal the role's class.
            if (equipData.level_limit > Helper.MainRole.RoleInfo.level ||
                equipData.classes_limit != -1 && equipData.classes_limit != Helper.MainRole.RoleInfo.classes)
                return false;
            // Each attribute limit must be met with >=. Types 1 to 4 compare strength, agility,
            // spirit and magic; other types are skipped, and an empty list passes.
            RoleAttr roleAttr = Helper.MainRole.RoleAttr;
            //检测属性限制
            foreach (TypeVal item in equipData.attr_point_limits)
            {
                //力量
                if (item.type == 1)
                {
                    if (roleAttr.strength >= item.val)
                        continue;
                    else
                        return false;
                }
                //敏捷
                if (item.type == 2)
                {
                    if (roleAttr.agility >= item.val)
                        continue;
                    else
                        return false;
                }
                //精神
                if (item.type == 3)
                {
                    if (roleAttr.spirit >= item.val)
                        continue;
                    else
                    {
                        return false;
                    }
                }
                //魔力
                if (item.type == 4)
                {
                    if (roleAttr.magic < item.val)
                        return false;
                }
            }
            return true;

        }

        /// <summary>
        /// 设置限制图片
        /// </summary>
        protected override void SetLimitSprite()
        {
            //根据是否禁用显示显示禁用图片
            bool bActive = !CanBeEquip();
            // The overlay is shown when CanBeEquip is false, and its state is changed only when it
            // differs.
            if (bActive != _bgDisable.gameObject.activeSelf)
                _bgDisable.gameObject.SetActive(bActive);
        }

        /// <summary>
        /// 设置等级
        /// </summary>
        protected override void SetLevel()
        {
            var equipSpecInfo = _full?.EquipSpecInfo;
            // A strength level of 5 shows "+5"; a level of zero, or no spec info, leaves the text
            // empty.
            _level.text = (equipSpecInfo != null && equipSpecInfo.strength_level > 0)
                ? "+" + equipSpecInfo.strength_level
                : string.Empty;
        }
    }
}
