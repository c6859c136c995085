/*
 * Drives automatic play from a repeating timer; Init creates the timer with an interval of 100,
 * and it calls Update. Each tick, while the switch is on, Update either picks a behaviour (fight,
 * idle or pick-item) or keeps running the current one. The potion and skill managers run on every
 * tick either way. _curState names the behaviour that owns the tick, and _perState remembers the
 * last one picked so the next selection skips it. SetAutoFight resets both fields and passes the
 * switch to every behaviour.
 */
using System.Collections.Generic;
using Lannono.UI.Base;
using Lannono.Base;
using Lannono.Logic.Fight;
using Lannono.View.Fight;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Lannono.UI.Fight
{
    public class AutoFight
    {
        /// <summary>
        /// AFS_None only appears right after SetAutoFight resets the state. Update treats it like
        /// AFS_Idle, so both lead to a fresh selection.
        /// </summary>
        public enum AutoFightState
        {
            AFS_None = 0,
            AFS_Idle = 1,
            AFS_Fight = 2,
            AFS_PickItem = 3,
        }

        private bool _switchOn;
        private AutoFightState _curState;
        /// <summary>
        /// This is the behaviour chosen by the last selection. IdleState skips it next time, so
        /// behaviours take turns instead of one winning on every tick.
        /// </summary>
        private AutoFightState _perState;
        private List<IAutoFight> _autoFights;
        private List<IAutoFight> _autoRun;
        private Timer _timer;

        public void Init()
        {
            _autoFights = new List<IAutoFight>();
            _autoFights.Add(new AutoFightFight());
            _autoFights.Add(new AutoFightIdle());
            _autoFights.Add(new AutoFightPickItem());

            _autoRun = new List<IAutoFight>();
            _autoRun.Add(new AutoFightPotionMgr());
            _autoRun.Add(new AutoFightSkillMgr());
            // Init must run before Update or SetAutoFight, because both lists and the timer are
            // created here. The order of _autoFights is also the order in which IdleState tries
            // the behaviours.
            _timer = Helper.TimerHeap.CreateTimer(100, Update, null, true);
        }

        public void OnDestroy()
        {
            _timer.DeleteTag = true;
            for (int i = 0; i < _autoFights.Count; ++i)
            {
                _autoFights[i].OnDestroy();
            }
        }

        public void Update(object obj)
        {
            // A null main role, or one whose transform fails Unity's destroyed-object test, stops
            // the whole tick, including the managers in _autoRun.
            if (SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.MainRole == null
                || !SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.MainRole.transform)
            {
                return;
            }

            if (_switchOn)
            {
                switch (_curState)
                {
                    case AutoFightState.AFS_None:
                    case AutoFightState.AFS_Idle:
                        IdleState();
                        break;
                    case AutoFightState.AFS_Fight:
                    case AutoFightState.AFS_PickItem:
                    {
                        Run();
                    }
                        break;
                }
            }

            // The managers run on every tick whether or not the switch is on; they only learn the
            // switch value through Start.
            for (int i = 0; i < _autoRun.Count; ++i)
            {
                _autoRun[i].Run();
            }
        }


        /// <summary>
        /// Tries each behaviour except the last one picked, and the first whose Run returns true
        /// takes over. For example, with _perState at AFS_Fight, fight is skipped, idle always
        /// returns false, and pick-item is tried. If pick-item also fails, the state falls back to
        /// AFS_Idle with _perState at AFS_Idle, so fight is tried first on the next tick.
        /// </summary>
        private void IdleState()
        {
            for (int i = 0; i < _autoFights.Count; ++i)
            {
                var autoFight = _autoFights[i];
                if (_perState != autoFight.State())
                {
                    if (autoFight.Run())
                    {
                        _curState = autoFight.State();
                        _perState = autoFight.State();
                        return;
                    }
                }
            }

            _curState = AutoFightState.AFS_Idle;
            _perState = _curState;
        }

        /// <summary>
        /// Runs only the behaviour matching _curState. When it returns false the state drops to
        /// AFS_Idle but _perState keeps that behaviour, so the next selection skips it once.
        /// </summary>
        private void Run()
        {
            for (int i = 0; i < _autoFights.Count; ++i)
            {
                var autoFight = _autoFights[i];
                if (_curState == autoFight.State())
                {
                    if (!autoFight.Run())
                    {
                        _curState = AutoFightState.AFS_Idle;
                        return;
                    }

                    return;
                }
            }
        }

        /// <summary>
        /// The argument is typed object and cast to bool; a non-bool value throws
        /// InvalidCastException. Setting both states to AFS_None makes the next tick a fresh
        /// selection that skips no behaviour.
        /// </summary>
        public void SetAutoFight(object isOn)
        {
            if (SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.MainRole == null
                || !SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.MainRole.transform)
            {
                return;
            }

            _switchOn = (bool) isOn;
            _curState = AutoFightState.AFS_None;
            _perState = AutoFightState.AFS_None;
           
            // AutoFightOn is called before the behaviours' Start methods, and AutoFightFight.Start
            // reads StartPos from the same AutoFight object.
            Helper.MainRole.AutoFight.AutoFightOn(_switchOn, SingletonBehaviour<View.Fight.Scene>.Instance.MainRole.transform.position);
            for (int i = 0; i < _autoFights.Count; ++i)
            {
                _autoFights[i].Start(_switchOn);
            }

            for (int i = 0; i < _autoRun.Count; ++i)
            {
                _autoRun[i].Start(_switchOn);
            }
        }
    }
}
