/*
 * Enter and exit hooks for a named state, implemented by CommonState.
 */
using Lannono.Base;
using UnityEngine;

namespace Lannono.Base
{
    public interface IState
    {
        void OnEnter(string name);
        void OnExit(string name);
    }
}
