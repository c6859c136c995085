/*
 * Tests `EvtDispatcher`'s per-role listeners by raising events through `BuffMgr.FightBuffAdd`,
 * which passes the buff id as the event object. One test checks that the raise reaches listeners
 * registered under two different event names for the same role, but not a listener of another
 * role, and that removal stops only the removed one. The other checks that removing listeners in
 * the middle of a dispatch is allowed. Each test removes whatever it still has registered, since
 * the dispatcher is static.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Logic.Fight;
using Lannono.Proto.CS;
using Xunit;

namespace Lannono.Tests
{
    // EvtDispatcher through BuffMgr (Logic/Fight/Buff.cs), which raises the raw event 10726 for a role.
    public class FrameworkTests
    {
        /// <summary>
        /// Records the event object cast to `int`; the tests expect that object to be the buff id.
        /// </summary>
        private class BuffListener
        {
            public readonly List<int> Buffs = new List<int>();

            public void OnFightBuffAdd(object obj)
            {
                Buffs.Add((int)obj);
            }
        }

        private static FightBuffAddTrap Trap(int buffId)
        {
            // Only `buff_id` is asserted on; `overlap` and `downtime` just complete the
            // `BuffInfo`.
            return new FightBuffAddTrap { buff = new BuffInfo { buff_id = buffId, overlap = 1, downtime = 1000 } };
        }

        [Fact]
        public void ABuffAddReachesTheRolesListenersUnderTheirOtherEventNamesUntilRemoved()
        {
            const ulong role = 710001, otherRole = 710002;
            var autoFight = new BuffListener();
            var mainHead = new BuffListener();
            var otherUnit = new BuffListener();
            // As Logic/Option/AutoFight.cs, UI/Scene/MainHead.cs and View/Fight/Unit.cs register.
            EvtDispatcher.Register((ushort)EventID.AddFightBuff, autoFight.OnFightBuffAdd, role);
            EvtDispatcher.Register((int)LogicSceneEvt.EVT_ADDBUFF, mainHead.OnFightBuffAdd, role);
            // Registered for `otherRole`, so the raise for `role` must not reach it.
            EvtDispatcher.Register(EventID.AddBuff, otherUnit.OnFightBuffAdd, otherRole);
            var buffs = new BuffMgr();

            buffs.FightBuffAdd(Trap(301), role);
            Assert.Equal(new[] { 301 }, autoFight.Buffs);
            Assert.Equal(new[] { 301 }, mainHead.Buffs);
            Assert.Empty(otherUnit.Buffs);

            // Removing one listener leaves the other listener for the same role in place.
            EvtDispatcher.Remove((ushort)EventID.AddFightBuff, autoFight.OnFightBuffAdd, role);
            buffs.FightBuffAdd(Trap(302), role);
            Assert.Equal(new[] { 301 }, autoFight.Buffs);
            Assert.Equal(new[] { 301, 302 }, mainHead.Buffs);

            // Cleanup, so the static dispatcher carries no listeners into later tests.
            EvtDispatcher.Remove((int)LogicSceneEvt.EVT_ADDBUFF, mainHead.OnFightBuffAdd, role);
            EvtDispatcher.Remove(EventID.AddBuff, otherUnit.OnFightBuffAdd, otherRole);
        }

        [Fact]
        public void AListenerRemovingListenersDuringADispatchLetsTheOthersRunAndSkipsTheRemovedOnes()
        {
            const ulong role = 710003;
            var ran = new List<string>();
            System.Action<object> second = o => ran.Add("second");
            System.Action<object> third = o => ran.Add("third");
            // Declared as `null` first, so the lambda can refer to itself when it removes its own
            // registration.
            System.Action<object> first = null;
            first = o =>
            {
                ran.Add("first");
                EvtDispatcher.Remove(EventID.AddBuff, first, role);
                EvtDispatcher.Remove(EventID.AddBuff, third, role);
            };
            EvtDispatcher.Register(EventID.AddBuff, first, role);
            EvtDispatcher.Register(EventID.AddBuff, second, role);
            EvtDispatcher.Register(EventID.AddBuff, third, role);
            var buffs = new BuffMgr();

            // During this raise, `first` removes itself and `third`; `second` still runs and
            // `third` is skipped, even though `third` was registered before the dispatch began.
            buffs.FightBuffAdd(Trap(401), role);
            Assert.Equal(new[] { "first", "second" }, ran);
            // Only `second` is still registered, so it alone runs.
            buffs.FightBuffAdd(Trap(402), role);
            Assert.Equal(new[] { "first", "second", "second" }, ran);

            EvtDispatcher.Remove(EventID.AddBuff, second, role);
        }
    }
}
