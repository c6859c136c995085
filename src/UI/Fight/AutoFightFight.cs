/*
 * Fight behaviour for automatic play. It finds the nearest living, attackable monster that lies
 * within the fight range of the start position, and makes it the scene's selected target. It then
 * uses skills on the target shown by TargetHeadWidget, at most once per 0.2 seconds. Event
 * handlers registered in the constructor move the internal state: a monster death makes the next
 * Run report false once, and a can-not-attack notice forces a new target search. Run reports true
 * while a target is held.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Logic.Fight;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using Lannono.UI.Scene;
using Lannono.View;
using Lannono.View.Fight;
using UnityEngine;

namespace Lannono.UI.Fight
{
    public class AutoFightFight : IAutoFight
    {
        private enum FightState
        {
            FS_FindMonster = 0,
            FS_Fighting,
            FS_MonsterKilled,
            FS_Move,
        }

        private Logic.Fight.Unit _curTarget;
        /// <summary>
        /// This is the anchor for the fight range. Targets are measured from here, not from the
        /// role's current position.
        /// </summary>
        private Vector3 _startPos;
        /// <summary>
        /// Holds the Time.time of the last skill attempt and gates AutoUseSkill to once per 0.2
        /// seconds.
        /// </summary>
        private float _timer;
        private float _attackTimer;
        private FightState _curState;

        public AutoFightFight()
        {
            EvtDispatcher.Register((uint)Notifies.MONSTER_VIEW_DIED, OnFightDie);
            EvtDispatcher.Register((uint)Notifies.MONSTER_CAN_NOT_ATTACK, OnCanNotAttack);
            EvtDispatcher.Register((uint)Notifies.AUTOPLAYING_FIGHT_TARGET, OnAutoPlayingFightTraget);
        }

        public void OnDestroy()
        {
            EvtDispatcher.Remove((uint)Notifies.MONSTER_VIEW_DIED, OnFightDie);
            EvtDispatcher.Remove((uint)Notifies.MONSTER_CAN_NOT_ATTACK, OnCanNotAttack);
            EvtDispatcher.Remove((uint)Notifies.AUTOPLAYING_FIGHT_TARGET,OnAutoPlayingFightTraget);
        }

        private void OnAutoPlayingFightTraget(object obj)
        {
            Singleton<Logic.Fight.Scene>.Instance.SelectedTarget = (Logic.Fight.Unit) obj;
        }

        private void OnFightDie(object obj)
        {
            // The flag only takes effect on the next Run, which resets it to FS_FindMonster and
            // returns false so AutoFight leaves the fight state.
            _curState = FightState.FS_MonsterKilled;
        }

        public bool Run()
        {
            if (_curState == FightState.FS_MonsterKilled)
            {
                _curState = FightState.FS_FindMonster;
                // _curTarget is not cleared here; AutoSelectTarget clears it at its next search.
                return false;
            }
            
            AutoUseSkill();
            if (_curTarget == null)
            {
                return false;
            }

            return true;
        }

        public void Start(bool start)
        {
            // The start flag is ignored; only the anchor is refreshed, so both turning the switch
            // on and turning it off re-read StartPos.
            _startPos = Helper.MainRole.AutoFight.StartPos;
        }

        public Lannono.UI.Fight.AutoFight.AutoFightState State()
        {
            return AutoFight.AutoFightState.AFS_Fight;
        }

        private void AutoUseSkill()
        {
            var targetWidget = Widget<TargetHeadWidget>.GetWidget();
            if (Time.time - _timer > 0.2f && targetWidget != null)
            {
                if (_curState == FightState.FS_FindMonster)
                {
                    // When no living target is shown while searching, a target is selected and
                    // this tick does no attack. _timer is not stamped on this path, so the search
                    // can repeat on the very next call.
                    if (targetWidget.TargetActor == null || targetWidget.TargetActor.Attr[AttrType.RoleAttrHp] <= 0)
                    {
                        AutoSelectTarget();
                        return;
                    }
                }

                if (targetWidget.TargetActor != null && targetWidget.TargetActor.Attr[AttrType.RoleAttrHp] > 0)
                {
                    var widget = Widget<SkillBoard>.GetWidget();
                    _timer = Time.time;
                    // A true result from AutoUseSkill counts as this tick's attack. Otherwise the
                    // SkillBoard basic attack AttackA is used.
                    if (Helper.MainRole.AutoFight.AutoUseSkill())
                    {
                        _attackTimer = Time.time;
                        return;
                    }
                    widget.UseSkill(InputManager.InputKeyType.AttackA);
                }
            }
        }

        private void OnCanNotAttack(object obj)
        {
            AutoSelectTarget();
        }

        private void AutoSelectTarget()
        {
            _curTarget = null;
            Helper.MainRole.AutoFight.GetFightRange();
            var monsters = Utils.GetUnits("Monsters");

            float minDis = float.MaxValue;
            var fightrange = Helper.MainRole.AutoFight.GetFightRange();

            // A monster qualifies only if it is attackable, has HP above 0, is nearer to the role
            // than the best so far, and lies within range of _startPos. For example, with range
            // 10, start at the origin and the role at (8,0,0), a monster at (12,0,0) is 4 from the
            // role but 12 from the start, so it is rejected. A monster at the origin is 8 from the
            // role and 0 from the start, so it wins.
            foreach (var monster in monsters)
            {
                float dis = Vector3.Distance(monster.Transform.position,
                    SingletonBehaviour<View.Fight.Scene>.Instance.MainRole.transform.position);
                float dis2 = Vector3.Distance(monster.Transform.position, _startPos);

                if (GroupMask.CanAttack(Singleton<Logic.Fight.Scene>.Instance.MainRole, monster) &&
                    monster.Attr[AttrType.RoleAttrHp] > 0 && dis < minDis && dis2 < fightrange)
                {
                    minDis = dis;
                    _curTarget = monster;
                }
            }

            // With no target and the role outside the range around the start, the role walks back
            // to _startPos. With no target inside the range, nothing changes.
            if (_curTarget == null && Vector3.Distance(
                    SingletonBehaviour<View.Fight.Scene>.Instance.MainRole.transform.position, _startPos) > fightrange)
            {
                Singleton<Logic.Fight.Scene>.Instance.MainRole.AutoMove(_startPos, 0.1f);
                return;
            }

            if (_curTarget != null)
            {
                _curState = FightState.FS_Fighting;
                Singleton<Logic.Fight.Scene>.Instance.SelectedTarget = _curTarget;
            }
        }
    }
}
