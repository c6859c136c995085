/*
 * Holds the fight sub-state for automatic dungeon play. Fight turns APF_Start into APF_Fighting
 * and enables menu auto; while fighting, each call checks whether any live monster is within 5
 * units and calls StopFight when none is. A kill event runs the same check. StopFight stops
 * attacking, clears the target, turns menu auto off, stops navigation, sends a move for the role's
 * current position, sets APF_Stop and, when _isAutoPlaying is set, tells AutoPlaying to go idle
 * through C2SPlayingAutoBeIdle. AutoPlaying writes both public fields.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic;
using Lannono.Logic.Fight;
using Lannono.Logic.Playing;
using Lannono.Logic.Target;
using Lannono.Net;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.View.Fight;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Culture.Item;
using Lannono.UI.Fight;
using Lannono.UI.Login;
using Lannono.UI.Playing;
using Lannono.UI.Scene;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Unit = Lannono.Logic.Fight.Unit;

namespace Lannono.UI.Playing.Instance
{
    public class AutoPlayingFight 
    {
        //<<<<20190730>>>>自动战斗
        public AutoPlayFight _autoPlayFight;
        /// <summary>
        /// Same 5-unit radius AutoPlaying uses to detect monsters.
        /// </summary>
        private float _monsterDetectionRange;

        /// <summary>
        /// Copied from AutoPlaying after each change of its own flag; gates the monster check and
        /// the be-idle event.
        /// </summary>
        public bool _isAutoPlaying = false;

        public AutoPlayingFight()
        {
            _autoPlayFight = AutoPlayFight.APF_Start;

            _monsterDetectionRange = 5.0f;

            //<<<<20190822>>>>击杀对象的事件（与自动挂机，自动副本状态有关）
            EvtDispatcher.Register(Proto.CS.MQ2Fight.C2SGM_KillMonster, OnFightMonsterKilled);
        }

        public void OnDestroy()
        {
            //<<<<20190822>>>>击杀对象的事件（与自动挂机，自动副本状态有关）
            EvtDispatcher.Remove(Proto.CS.MQ2Fight.C2SGM_KillMonster, OnFightMonsterKilled);
        }

        /// <summary>
        /// Returns at the first monster in range with HP above zero; when none is found, stops the
        /// fight unless it is already in APF_Stop.
        /// </summary>
        private void MonsterDetection()
        {
            if(_isAutoPlaying)
            {
                List<Unit> units = Lannono.UI.Base.Utils.GetUnits("Monsters");
                if (units.Count > 0)
                {
                    foreach (var iter in units)
                    {
                        if (Vector3.Distance(iter.Position, SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.MainRole.transform.position) < _monsterDetectionRange 
                            && iter.Attr[AttrType.Int_AttrType_CurHp] > 0)
                        {
                            //存在，继续执行
                            return;
                        }
                    }
                }


                //敌人全部死亡，停止攻击
                if(_autoPlayFight != AutoPlayFight.APF_Stop)
                {
                    StopFight();
                }
            }
        }

        /// <summary>
        /// Runs the check on every kill event whatever _autoPlayFight holds; outside auto mode the
        /// flag check inside makes it do nothing.
        /// </summary>
        private void OnFightMonsterKilled(object obj)
        {
            MonsterDetection();
        }

        /// <summary>
        /// 停止挂机
        /// </summary>
        public void StopFight()
        {
            EvtDispatcher.Dispatch(Proto.CS.MQ2Fight.C2SStopAttack);
            EvtDispatcher.Dispatch(MQ2Fight.C2SQueryTargetResult, null);
            Widget<MenuWidget>.GetWidget().OnAuto(false);
            EvtDispatcher.Dispatch(MQ2Fight.C2SStopNavigation);
            // Built from the view-side role's current position and rotation and sent for the main
            // role's id.
            Logic.Fight.MoveContext moveContext = new Logic.Fight.MoveContext(false, false, SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.MainRole.transform.position, SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.MainRole.transform.rotation.y, 0);
            EvtDispatcher.Dispatch(MQ2Fight.C2SPMMove, moveContext, Helper.MainRole.Id);
            // From here Fight() does nothing until AutoPlaying resets the state to APF_Start.
            _autoPlayFight = AutoPlayFight.APF_Stop;

            //<<<<20190731>>>>切换状态
            if(_isAutoPlaying)
            {
                // Sent only in auto mode; AutoPlaying's handler sets its state to Idle.
                EvtDispatcher.Dispatch(MQ2Fight.C2SPlayingAutoBeIdle);
            }
        }



        /// <summary>
        /// 自动战斗
        /// </summary>
        public void Fight()
        {
            switch (_autoPlayFight)
            {
                case AutoPlayFight.APF_Start:
                    {
                        // The start state lasts one call: it switches on menu auto and the next
                        // call begins checking monsters.
                        _autoPlayFight = AutoPlayFight.APF_Fighting;

                        Widget<MenuWidget>.GetWidget().OnAuto(true);
                        break;
                    }
                case AutoPlayFight.APF_Fighting:
                    {
                        MonsterDetection();
                        break;
                    }
                case AutoPlayFight.APF_Stop:
                    {
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
    }
}
