/*
 * Checks that StateContext.Transit exits the current state, if there is one, before entering the
 * state added under the new name, or the constructor's default state when no state has that name.
 */
using System.Collections.Generic;
using Lannono.Base;
using Xunit;

namespace Lannono.Tests
{
    public class StateContextTests
    {
        /// <summary>
        /// Logs each call as "&lt;me&gt;.enter(&lt;name&gt;)" or "&lt;me&gt;.exit(&lt;name&gt;)",
        /// so the assertion checks both the order of the calls and the name each receives.
        /// </summary>
        private class Recorder : IState
        {
            private readonly string _me;
            private readonly List<string> _log;
            public Recorder(string me, List<string> log) { _me = me; _log = log; }
            public void OnEnter(string name) { _log.Add(_me + ".enter(" + name + ")"); }
            public void OnExit(string name) { _log.Add(_me + ".exit(" + name + ")"); }
        }

        [Fact]
        public void TransitEntersTheNamedStateOrTheDefaultAndExitsTheOldOneFirst()
        {
            var log = new List<string>();
            var ctx = new StateContext(new Recorder("def", log));
            ctx.AddState("Login", new Recorder("login", log));

            ctx.Transit("Login");
            ctx.Transit("Town");

            // The first transit logs no exit, since no state was current. Both hooks receive the
            // target name: login exits with "Town", and the default enters with it because "Town"
            // was never added.
            Assert.Equal(new[] { "login.enter(Login)", "login.exit(Town)", "def.enter(Town)" }, log);
        }
    }
}
