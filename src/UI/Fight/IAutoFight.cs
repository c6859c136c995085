using UnityEngine;
using Lannono.DataMgr;
using Lannono.Logic;
using Lannono.Proto;
using Lannono.UI.Playing;
using Ghost = Lannono.UI.Playing.WeddingBoss;
using Hun = Lannono.UI.Playing.Trap;
using Barrier = Lannono.UI.Playing.MainPhaseTask;
using Tower = Lannono.UI.Playing.Tower;
using Hell = Lannono.UI.Playing.HellPhase;
using PhaleGhost = Lannono.UI.Playing.HellPhase.AttackCity.AttackCityBattle;
using Lannono.Base;

namespace Lannono.UI.Fight
{
    /// <summary>
    /// Driver for automatic combat; State, Start, Run and OnDestroy make up its lifecycle.
    /// </summary>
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
