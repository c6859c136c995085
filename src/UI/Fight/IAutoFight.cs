/*
 * Auto-fight behaviour: Start takes an on or off flag, State reports an AutoFight.AutoFightState,
 * and Run drives each step.
 */
using UnityEngine;
using Lannono.DataMgr;
using Lannono.Logic;
using Lannono.Proto;
using Lannono.UI.Playing;
using Lannono.Base;

namespace Lannono.UI.Fight
{
    public interface IAutoFight
    {
        AutoFight.AutoFightState State();
        void Start(bool start);
        /// <summary>
        /// 假如返回true，继续调用Run()方法，否则关闭自动战斗
        /// </summary>
        bool Run();
        void OnDestroy();
    }
}
