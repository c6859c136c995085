/*
 * Colours the name flag over monsters. The colour is a string fetched from Language by a key
 * chosen from the unit's group colour. For white-group monsters, the key depends on the level gap
 * between the main role and the monster, compared against four thresholds read from MiscHash. The
 * flag recolours on every LvUp event from OnStart until OnDestroy.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic;
using Lannono.Logic.Fight;
using UnityEngine;

namespace Lannono.View.Fight
{
    /// <summary>
    /// 怪的头型
    /// </summary>
	public class MonsterFlag : UnitFlag
	{
        protected override void OnStart()
        {
            base.OnStart();
            // Event LvUp triggers a recolour; it is unregistered in OnDestroy so a destroyed flag
            // gets no callbacks.
            EvtDispatcher.Register((int)EvtType.LvUp, OnRoleLevelChange);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Pairs with the registration in OnStart.
            EvtDispatcher.Remove((int)EvtType.LvUp, OnRoleLevelChange);
        }

        void OnRoleLevelChange(object obj)
        {
            SetFlagColor();
        }

        protected override string GetColor()
        {
            // A unit that is not exactly a Monster, or whose group is not listed below, keeps this
            // white default.
            string color = Language.GetStr("ui_role_name_white");
            System.Type type = _unit.GetType();
            int group = _unit.FightUnit.GroupColor;

            if (type == typeof(Monster))
            {
                switch ((Proto.CS.GroupColor)group)
                {
                    case Proto.CS.GroupColor.MonsterRed:
                    case Proto.CS.GroupColor.MonsterGreen:
                        color = Language.GetStr("ui_monster_name");
                        break;
                    case Proto.CS.GroupColor.MonsterWhite:
                        color = Language.GetStr("ui_monster_name_normal");

                        // The gap is positive when the main role is higher. A main role at level
                        // 30 against a monster at 22 gives 8, and the negated gap below is -8.
                        int reduceLevel = Helper.MainRole.RoleInfo.level - _unit.LogicEntity.CltUnit.RoleInfo.level;

                        // The same key names act as MiscHash thresholds here and as Language keys
                        // further down.
                        int big1 = MiscHash.GetUnit("fight_role_monster_level_big_01").value;
                        int big2 = MiscHash.GetUnit("fight_role_monster_level_big_02").value;

                        int isRevertReduceLevel = 0 - reduceLevel;

                        int small1 = MiscHash.GetUnit("fight_role_monster_level_small_01").value;
                        int small2 = MiscHash.GetUnit("fight_role_monster_level_small_02").value;

                        // The checks run in order and the first match wins. The big thresholds
                        // test how far the main role is above the monster, and the small ones test
                        // how far the monster is above, with small2 tried before small1. If none
                        // matches, the normal monster colour stays.
                        if (reduceLevel >= big1)
                        {
                            color = Language.GetStr("fight_role_monster_level_big_01");
                        }
                        else if (reduceLevel >= big2)
                        {
                            color = Language.GetStr("fight_role_monster_level_big_02");
                        }
                        else if (isRevertReduceLevel >= small2)
                        {
                            color = Language.GetStr("fight_role_monster_level_small_02");
                        }
                        else if (isRevertReduceLevel >= small1)
                        {
                            color = Language.GetStr("fight_role_monster_level_small_01");
                        }

                        break;
                    case Proto.CS.GroupColor.RoleOther:
                        color = Language.GetStr("ui_role_name_white");
                        break;
                    case Proto.CS.GroupColor.BossNormal:
                        color = Language.GetStr("ui_monster_name_normal");
                        break;
                    case Proto.CS.GroupColor.BossGreen:
                        color = Language.GetStr("ui_monster_name_dark");
                        break;
                    case Proto.CS.GroupColor.StarStone:
                        color = Language.GetStr("ui_monster_name_start_stone");
                        break;
                    default:
                        break;
                }
            }

            return color;
        }
	}
}
