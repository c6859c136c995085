/*
 * Answers whether one group colour may attack another, using a table built lazily from
 * GroupColorHash config on the first query. The outer key is the attacker's colour and the inner
 * key the target's, and each entry holds that row's can_attack flag.
 */
using System.Collections.Generic;
using Lannono.Proto.CS;

namespace Lannono.Logic.Fight
{
    public static class GroupMask
    {
        private static Dictionary<GroupColor, Dictionary<GroupColor, bool>> _masks;

        private static void Init()
        {
            if (_masks != null)
            {
                return;
            }

            _masks = new Dictionary<GroupColor, Dictionary<GroupColor, bool>>();
            foreach (var gcds in DataMgr.Wrapper.GroupColorHash.GetUnits())
            {
                var gmDic = new Dictionary<GroupColor, bool>();
                for (int i = 0; i < gcds.Count; ++i)
                {
                    // Each config group must hold at least one row, since its attacker colour is
                    // read from the first. A duplicate vs_color in a group, or a repeated attacker
                    // colour, makes Add throw.
                    gmDic.Add((GroupColor)gcds[i].vs_color, gcds[i].can_attack);
                }

                // key: 攻击者
                _masks.Add((GroupColor)(gcds[0].color), gmDic);
            }
        }

        public static bool CanAttack(Unit attacker, Unit target)
        {
            int at = attacker.GroupColor;
            GroupColor et = (GroupColor)target.GroupColor;
            return CanAttack((GroupColor)at, et);
        }

        public static bool CanAttack(GroupColor attacker, GroupColor target)
        {
            Init();

            // Pairs missing from the table default to false, so unknown colours cannot attack.
            bool canAttack = false;
            if (_masks.ContainsKey(attacker))
            {
                var gm = _masks[attacker];
                if (gm.ContainsKey(target))
                {
                    canAttack = gm[target];
                }
            }

            return canAttack;
        }
    }
}
