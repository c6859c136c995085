/*
 * Switches between named states. Transit calls OnExit on the current state with the new name, then
 * enters the state under that name, or the default state. Either way it passes the requested name.
 * A duplicate name makes AddState throw.
 */
using System.Collections.Generic;

namespace Lannono.Base
{
    public class StateContext
    {
        private Dictionary<string, IState> _context = new Dictionary<string, IState>();
        private IState _defState;
        private IState _curState;

        public StateContext(IState defState)
        {
            _defState = defState;
        }

        public void AddState(string name, IState state)
        {
            _context.Add(name, state);
        }

        public void Transit(string name)
        {
            if (_curState != null)
            {
                _curState.OnExit(name);
            }

            if (!_context.TryGetValue(name, out _curState))
            {
                _curState = _defState;
            }

            _curState.OnEnter(name);
        }
    }
}
