// Stand-in for the host program's UnitUpdater component (tracks a unit's battle state for its animator).
using System;
using UnityEngine;

public class UnitUpdater : MonoBehaviour
{
    private Animator _animator;
    private Action<bool> _setBattleState;
    private bool _battle;

    // setBattleState is how the updater switches the unit's battle state.
    public void Init(Animator animator, Action<bool> setBattleState)
    {
        _animator = animator;
        _setBattleState = setBattleState;
    }

    // The unit tells the updater its battle state.
    public void IsBattle(bool battle)
    {
        _battle = battle;
    }
}
