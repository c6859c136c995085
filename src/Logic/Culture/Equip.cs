/*
 * Wraps a server EquipInfo as an item with equipment-specific spec data layered over the base
 * Item. Create copies only the item info and spec info, so the three attribute lists stay null
 * until assigned. The spec info drives the decompose and valuable checks, the "+N" suffix in the
 * display name and the name color, which comes from the refine count.
 */
using System.Collections.Generic;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;

namespace Lannono.Logic.Culture
{
    public class Equip : Item
    {
        /// <summary>
        /// Create leaves this list and the two below null; only RefineAttrs is null-checked in this
        /// class.
        /// </summary>
        public List<EquipAttr> BaseAttrs { get; set; }
        public List<EquipAttr> StrengthAttrs { get; set; }
        public List<RefineAttr> RefineAttrs { get; set; }
        public EquipSpecInfo EquipSpecInfo { get; set; }
        public static Equip Create(EquipInfo equipInfo)
        {
            return new Equip()
            {
                ItemInfo = equipInfo.item_info,
                EquipSpecInfo = equipInfo.equip_spec_info,
            };
        }

        public EquipData GetEquipData()
        {
            return DataMgr.Wrapper.EquipHash.GetUnit(ItemInfo.data_id, true);
        }

        public override bool CanBeDecompose()
        {
            // A piece with at least one refine entry can be decomposed even when the base rule
            // says no.
            return base.CanBeDecompose() ||
                EquipSpecInfo.refine_infos.Count > 0;
        }
        /// <summary>
        /// 装备是否被锻造过
        /// </summary>
        /// <returns></returns>
        public bool IsBeenSmithing()
        {
            // Counts as smithed if any one holds: strength level above zero, a non-empty
            // RefineAttrs list, or at least one refine entry in the spec info.
            return EquipSpecInfo.strength_level > 0
                || (RefineAttrs != null && RefineAttrs.Count > 0)
                || EquipSpecInfo.refine_infos.Count > 0;
        }

        public override bool IsValuable()
        {
            return base.IsValuable() || IsBeenSmithing();
        }

        public override string GetName()
        {
            string name = Language.GetStr(GetData(true).name);
            // The suffix needs spec info and a non-zero level; for example "Sword" at level 3
            // becomes "Sword+3" before the color tag wraps it.
            if ((EquipSpecInfo != null) && (EquipSpecInfo.strength_level != 0))
            {
                name += "+" + EquipSpecInfo.strength_level;
            }
            return ("<color=" + GetItemNameColorStr(GetColorType()) + ">" + name + "</color>");
        }
        /// <summary>
        /// 精炼数量对应的颜色
        /// </summary>
        /// <param name="nRefineNum"></param>
        /// <returns></returns>
        public static int GetRefineColor(int nRefineNum)
        {
            switch (nRefineNum)
            {
                case  0://绿
                    return (int)ItemColor.Green;
                case 1:
                case 2://蓝
                    return (int)ItemColor.Blue;
                case 3:
                case 4://紫
                    return (int)ItemColor.Purple;
                case 5:
                case 6://橙
                    return (int)ItemColor.Orange;
            }

            return nRefineNum;
        }
        public override int GetColorType()
        {
            if (EquipSpecInfo == null)
            {
                return GetData(true).color;
            }

            // Refine count picks the color: for example 3 refines give Purple, and any count
            // outside 0 to 6 is returned unchanged as the color value.
            return GetRefineColor(EquipSpecInfo.refine_infos.Count);
        }
    }
}
