/*
 * Drives automatic dungeon play for the main role. Init loads the dungeon's list of procedure
 * steps and fills a stack of node ids leading toward the first step's target. While auto mode is
 * on, UpDate runs a throttled check that collects live monsters near the role and moves a small
 * state machine between idle, auto-playing, moving and fight. Moving sends AutoMove toward
 * _curNode, and entering a scene equal to _curNode pops the next node. Fighting is handed to
 * AutoPlayingFight, whose _isAutoPlaying is copied from this class after each change and which
 * posts a be-idle event when no monsters remain. Boss-kill events pick the next unfinished step
 * and rebuild the path, and auto mode stops when no step or no route is left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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
    public class AutoPlaying
    {
        /// <summary>
        /// Fight helper owned by this instance; OnDestroy forwards to it so its kill-event handler
        /// is removed as well.
        /// </summary>
        private AutoPlayingFight _autoPlayingFight;


        //<<<<20190730>>>>作战服务器数据
        private List<PlayingAutoData> _AutoCopyList;  //<<<<20190730>>>>当前副本自动作战配置
        //监测怪物
        private List<Unit> _curMonsters;

        /// <summary>
        /// Matched against the int behavior.type of each procedure step in AutoPlay; B_Move is 1
        /// and B_Fight is 2 by implicit increment, and any other type makes AutoPlay issue no move.
        /// </summary>
        private enum Behavior
        {
            B_Move = 1,     //<<<<20190730>>>>移动
            B_Fight         //<<<<20190730>>>>战斗
        }

        //<<<<20190730>>>>路径
        private Stack<int> _path;
        //当前状态
        private PlayingState _playingState;
        /// <summary>
        /// Idle waits one detection pass and then becomes AutoPlaying; AutoPlaying lasts only one
        /// pass and turns into Moving after issuing a move; Moving repeats the move only when the
        /// role has not moved; Fight drives AutoPlayingFight each pass.
        /// </summary>
        private enum PlayingState
        {
            PS_Idle,                    //<<<<20190730>>>>空闲状态
            PS_AutoPlaying,             //<<<<20190730>>>>自动副本状态
            PS_Moving,                  //<<<<20190730>>>>移动
            PS_Fight                    //<<<<20190730>>>>战斗
        }
        //当前副本
        private Lannono.Proto.FM.PlayingData _playingData;
        //<<<<20190730>>>>标记当前副本自动作战状态
        private bool _isAutoPlaying;               
        //怪物检测时间
        private float _monsterDetection;
        //<<<<20190730>>>>怪物检测等待时间
        private float _monsterDetectionWaitTime;
        //<<<<20190730>>>>检测怪物距离
        private float _monsterDetectionRange;
        //<<<<20190730>>>>当前大步骤
        private int _curProcedure;
        //<<<<20190730>>>>当前小节点
        private int _curNode;
        //<<<<20190730>>>>当前小场景
        private int _curScene;
        //<<<<20190730>>>>当前位置
        private Vector3 _curPos;


        /// <summary>
        /// Starts with auto mode off; every Register here has a matching Remove in OnDestroy, and a
        /// handler left registered would keep this instance reachable from the dispatcher.
        /// </summary>
        public AutoPlaying()
        {
            _autoPlayingFight = new AutoPlayingFight();

            //<<<<20190730>>>>服务器自动任务副本
            _AutoCopyList = new List<PlayingAutoData>();

            _curMonsters = new List<Unit>();

            _path = new Stack<int>();

            _isAutoPlaying = false;

            _autoPlayingFight._isAutoPlaying = _isAutoPlaying;

            //<<<<20191002>>>>切换当前小场景
            EvtDispatcher.Register(Lannono.Proto.CS.MQ2Fight.C2SArea, OnCurScene);
            //<<<<20191002>>>>回调当前副本状态
            EvtDispatcher.Register(Lannono.Proto.CS.MQ2Fight.C2SPlayingAutoCallBack, OnPlayingAutoCallBack);
            //<<<<20191002>>>>退出动态副本
            EvtDispatcher.Register(Lannono.Proto.CS.MQ2Fight.C2SPlayingAutoExit, OnPlayingAutoExit);
            //<<<<20191002>>>>击杀指定的伤害对象，刷新路径点
            EvtDispatcher.Register(Lannono.Proto.CS.MQ2Fight.C2SPlayingAutoDeadBoss, OnPlayingAutoDeadBoss);
            //<<<<20191003>>>>回到空闲里状态
            EvtDispatcher.Register(Lannono.Proto.CS.MQ2Fight.C2SPlayingAutoBeIdle, OnPlayingAutoBeIdle);
        }

        public void OnDestroy()
        {
            _autoPlayingFight.OnDestroy();

            //<<<<20191002>>>>切换小场景
            EvtDispatcher.Remove(Lannono.Proto.CS.MQ2Fight.C2SArea, OnCurScene);
            //<<<<20191002>>>>回调当前副本状态
            EvtDispatcher.Remove(Lannono.Proto.CS.MQ2Fight.C2SPlayingAutoCallBack, OnPlayingAutoCallBack);
            //<<<<20191002>>>>退出动态副本
            EvtDispatcher.Remove(Lannono.Proto.CS.MQ2Fight.C2SPlayingAutoExit, OnPlayingAutoExit);
            //<<<<20191002>>>>击杀指定的伤害对象，刷新路径点
            EvtDispatcher.Remove(Lannono.Proto.CS.MQ2Fight.C2SPlayingAutoDeadBoss, OnPlayingAutoDeadBoss);
            //<<<<20191003>>>>回到空闲里状态
            EvtDispatcher.Remove(Lannono.Proto.CS.MQ2Fight.C2SPlayingAutoBeIdle, OnPlayingAutoBeIdle);
        }

        /// <summary>
        /// 切换当前所在的小场景，刷新行为轨迹
        /// </summary>
        /// <param name="obj"></param>
        private void OnCurScene(object obj)
        {
            // The scene is recorded even while auto mode is off, so a later RefreshNavTargetPaths
            // plans its route from the scene the role is really in.
            _curScene = (int)obj;
            UnityEngine.Debug.LogError("当前小场景ID：" + _curScene);
            if (_isAutoPlaying && _path.Count > 0)
            {
                // The path advances only when the entered scene is the current target node.
                // Example: with nodes 3 then 5 on the stack, entering scene 3 makes _curNode 5 and
                // sets Idle, so the next pass moves toward 5. When the stack is already empty the
                // last node stays current and the state is not touched here.
                if ((int)obj == _curNode)
                {
                    //<<<<20190731>>>>进入的下一个小场景与路径中的小场景一致，导向下一个小节点
                    _curNode = _path.Pop();
                    _playingState = PlayingState.PS_Idle;
                }
            }
        }

        /// <summary>
        /// 回到动态副本空闲状态
        /// </summary>
        /// <param name="obj"></param>
        private void OnPlayingAutoBeIdle(object obj)
        {
            // Raised by AutoPlayingFight.StopFight once no live monster is in range, so the next
            // detection pass resumes moving.
            _playingState = PlayingState.PS_Idle;
        }
        /// <summary>
        /// 击杀指定的目标，刷新伤害列表
        /// </summary>
        /// <param name="obj"></param>
        private void OnPlayingAutoDeadBoss(object obj)
        {
            RefreshNavTargetPaths();
        }

        /// <summary>
        /// 刷新路径点
        /// </summary>
        private void RefreshNavTargetPaths()
        {
            // Leaves the path and state untouched when auto mode is off or the dungeon has no
            // steps.
            if (_isAutoPlaying == false || _AutoCopyList.Count == 0)
            {
                return;
            }
            //刷新行为轨迹列表
            _curProcedure = 0;

            // Params of targets already killed in this playing, kept on the main role.
            List<int> curList = Helper.MainRole.Playing.AutoPlayingDeadBoss;
            // Skips leading steps whose target param is already killed. Example: step params 11,
            // 12, 13 with 11 killed gives _curProcedure 1; a kill of 12 alone still stops at step
            // 0.
            while (_curProcedure < _AutoCopyList.Count)
            {
                //如果自动副本死亡列表中包含了关键字param，则% _curProcedure
                if (curList.Contains(_AutoCopyList[_curProcedure].behavior.param) == true)
                {
                    _curProcedure++;
                }
                else
                {
                    break;
                }
            }

            //<<<<20191002>>>>找到了最低要求的击杀对象
            if (_curProcedure < _AutoCopyList.Count)
            {
                _path.Clear();
                // Fills _path with nodes for this dungeon from the current scene to the step's
                // param; Init plans from scene 0 instead.
                Lannono.DataMgr.Wrapper.PlayingMapHash.GetMap(_playingData.id, _curScene, _AutoCopyList[_curProcedure].behavior.param, _path);
                // Enumerating a Stack reads from the top down without removing anything.
                foreach(var iter in _path)
                {
                    UnityEngine.Debug.LogError("小步骤：" + iter);
                }
                //做一次重新加载
                if (_path.Count > 0)
                {
                    // The top of the stack is the first node to head for.
                    _curNode = _path.Pop();
                }
                else
                {
                    // A step with no route ends auto mode.
                    AutoStop();
                }
            }
            else
            {
                // All steps already have their targets killed, so auto mode ends.
                AutoStop();
            }
        }

        /// <summary>
        /// 停止自动闯副本
        /// </summary>
        private void AutoStop()
        {
            // Clears the flag on both objects, stops navigation and turns the radio and menu
            // auto-play buttons off; _playingState is left as it is, but UpDate stops running the
            // state machine once the flag is false.
            _isAutoPlaying = false;
            _autoPlayingFight._isAutoPlaying = _isAutoPlaying;
            EvtDispatcher.Dispatch(MQ2Fight.C2SStopNavigation);
            EvtDispatcher.Dispatch(MQ2Fight.C2SRefreshRadioBtn, false);
            Widget<MenuWidget>.GetWidget().OnAutoPlayClicked(false);
        }

        /// <summary>
        /// 请求自动副本开始与结束
        /// </summary>
        /// <param name="obj"></param>
        private void OnPlayingAutoCallBack(object obj)
        {
            // The payload must be a bool, or the cast throws.
            _isAutoPlaying = (bool)obj;
            if(!_isAutoPlaying)
            {
                //停止攻击
                if (Helper.MainRole.Playing.InPlaying)
                {
                    // At this point the helper's flag still holds its earlier value, so StopFight
                    // may itself post the be-idle event.
                    _autoPlayingFight.StopFight();
                }
            }
            //获取路径点
            RefreshNavTargetPaths();

            // Copied after the refresh; if the refresh ended in AutoStop, _isAutoPlaying is
            // already false and both flags stay false.
            _autoPlayingFight._isAutoPlaying = _isAutoPlaying;

            // Idle makes the next detection pass switch to AutoPlaying and issue a fresh move.
            _playingState = PlayingState.PS_Idle;

        }
        /// <summary>
        /// 在副本中请求退出自动闯副本
        /// </summary>
        /// <param name="obj"></param>
        private void OnPlayingAutoExit(object obj)
        {
            // Unlike AutoStop, this clears the flags and state without dispatching anything or
            // changing the menu buttons.
            _isAutoPlaying = false;
            _autoPlayingFight._isAutoPlaying = _isAutoPlaying;
            _playingState = PlayingState.PS_Idle;
        }

        /// <summary>
        /// 进入副本
        /// </summary>
        public void Init(Lannono.Proto.FM.PlayingData playingData)
        {
            //<<<<20190731>>>>获取当前副本自动化配置
            _curProcedure = 0;
            // Auto mode itself is not turned on here; that happens through the
            // C2SPlayingAutoCallBack event.
            _curNode = 0;
            _curScene = 0;
            // Per-dungeon step list looked up by dungeon id.
            _AutoCopyList = PlayingAutoHash.GetUnit(playingData.id);
            // _playingData and the path are set only when the dungeon has steps.
            if (_AutoCopyList.Count > 0)
            {
                _playingData = playingData;
                _path.Clear();
                // Plans from scene 0 toward the first step's target param.
                Lannono.DataMgr.Wrapper.PlayingMapHash.GetMap(playingData.id, 0, _AutoCopyList[_curProcedure].behavior.param, _path);
                if (_path.Count > 0)
                {
                    // The auto radio button is enabled only when a route to the first target
                    // exists.
                    EvtDispatcher.Dispatch(MQ2Fight.C2SRefreshRadioBtn, true);
                    //被带入副本的时候一定是在待点起始地点
                    _curProcedure = 0;
                    _curNode = _path.Pop();

                    // The first detection pass runs once more than one second has passed; the
                    // 5-unit range matches the fight range set below and the range in
                    // AutoPlayingFight.
                    _monsterDetection = Time.time;
                    _monsterDetectionWaitTime = 1.0f;
                    _monsterDetectionRange = 5.0f;

                    Helper.MainRole.AutoFight.SetFightRange(5);
                }
            }
        }

        //怪物检测
        private void MonsterDetection()
        {
            // Throttle: with a wait of 1.0 and the last pass at 10.0, the next pass runs on the
            // first UpDate after 11.0, and the timer is reset at the end of the pass.
            if(Time.time - _monsterDetection > _monsterDetectionWaitTime)
            {
                // Rebuilt on each pass so dead or distant monsters drop out.
                _curMonsters.Clear();

                List<Unit> units = Lannono.UI.Base.Utils.GetUnits("Monsters");
                // A null or empty group skips straight to the state switch below.
                if (units != null && units.Count > 0)
                {
                    foreach (var iter in units)
                    {
                        // Distance is measured from the view-side main role's transform; only
                        // monsters with HP above zero count.
                        if(Vector3.Distance(iter.Position, SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.MainRole.transform.position) < _monsterDetectionRange 
                            && iter.Attr[AttrType.Int_AttrType_CurHp] > 0)
                        {
                            _curMonsters.Add(iter);
                        }
                    }
                    // The first monster found is sent as the target and the state becomes Fight,
                    // even if the role was moving.
                    if(_curMonsters.Count > 0)
                    {
                        //发送怪物信息
                        EvtDispatcher.Dispatch(MQ2Fight.C2SQueryTargetResult, _curMonsters[0]);
                        if(_playingState != PlayingState.PS_Fight)
                        {
                            _playingState = PlayingState.PS_Fight;
                        }

                    }
                }

                //切换自动做副本
                if(_playingState != PlayingState.PS_Moving
                    && _playingState != PlayingState.PS_Fight)
                {
                    // Only Idle, and AutoPlaying itself, end up as AutoPlaying here; Moving and
                    // Fight carry over until an event or StopFight changes them.
                    _playingState = PlayingState.PS_AutoPlaying;
                }



                // Runs in the same pass, so a state set just above acts at once.
                StateBehavir();
                _monsterDetection = Time.time;
            }
        }

        private void StateBehavir()
        {
            switch(_playingState)
            {
                case PlayingState.PS_AutoPlaying:
                    {
                        // Set to Moving before the move so later passes go through the stuck check
                        // instead of repeating the move.
                        _playingState = PlayingState.PS_Moving;
                        AutoPlay();
                        break;
                    }
                case PlayingState.PS_Moving:
                    {
                        // While moving, a new move is sent only if the role has not changed
                        // position since the previous pass.
                        SystemHalted();
                        break;
                    }
                case PlayingState.PS_Fight:
                    {
                        // A helper in APF_Start or APF_Stop is reset to APF_Start, so Fight()
                        // turns on menu auto and enters APF_Fighting; once fighting, Fight()
                        // checks whether monsters remain and stops when none do.
                        if(_autoPlayingFight._autoPlayFight != AutoPlayFight.APF_Fighting)
                        {
                            _autoPlayingFight._autoPlayFight = AutoPlayFight.APF_Start;
                        }
                        _autoPlayingFight.Fight(); 
                        break;
                    }
                case PlayingState.PS_Idle:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// 系统卡顿，或是寻路异常(没有收到14306解决)
        /// </summary>
        private void SystemHalted()
        {
            // Compares the logic-side role position with the one saved on the previous Moving
            // pass; Unity's Vector3 equality uses a tiny tolerance, so only a role that has
            // effectively not moved triggers the repeat move.
            if(_curPos == Singleton<Lannono.Logic.Fight.Scene>.Instance.MainRole.Transform.position)
            {
                AutoPlay();
            }

            _curPos = Singleton<Lannono.Logic.Fight.Scene>.Instance.MainRole.Transform.position;
        }

        //<<<<20190730>>>>自动闯副本
        private void AutoPlay()
        {
            // _curProcedure must index a valid step here; the callers set it through Init or
            // RefreshNavTargetPaths.
            switch (_AutoCopyList[_curProcedure].behavior.type)
            {
                case (int)Behavior.B_Move:
                    {
                        // A move step simply navigates to the current node.
                        Singleton<MoveToTarget>.Instance.AutoMove(
                            _curNode,
                            SpaceEntityType.SEP_None,
                            null,
                            true);
                        break;
                    }
                case (int)Behavior.B_Fight:
                    {
                        // A fight step moves with SEP_Monster only when the current node is the
                        // step's own target param; earlier nodes on the way use the same plain
                        // move as B_Move.
                        if(_curNode == _AutoCopyList[_curProcedure].behavior.param)
                        {
                            //到达击杀点
                            Singleton<MoveToTarget>.Instance.AutoMove(
                                _curNode,
                                SpaceEntityType.SEP_Monster,
                                null,
                                false);

                            break;
                        }

                        Singleton<MoveToTarget>.Instance.AutoMove(
                            _curNode,
                            SpaceEntityType.SEP_None,
                            null,
                            true);


                        break;
                    }
            }

        }

        /// <summary>
        /// Called by the owner each frame; does nothing while auto mode is off.
        /// </summary>
        public void UpDate()
        {
            if (_isAutoPlaying)
            {
                MonsterDetection();
            }
        }
    }
}
