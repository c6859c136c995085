// Stand-in for the host program's UnitUpdater component (tracks a unit's battle state for its animator).
using System;
using UnityEngine;

public class UnitUpdater : MonoBehaviour
{
    // Seconds without a fight after which a unit leaves its battle state.
    private const float BattleSeconds = 5f;

    private Animator _animator;
    private Action<bool> _setBattleState;
    private bool _battle;
    private float _battleSince;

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
        _battleSince = Time.time;
    }

    // A unit in battle that has not fought for BattleSeconds leaves it.
    protected internal override void Update()
    {
        if (_battle && Time.time - _battleSince >= BattleSeconds)
        {
            _battle = false;
            _setBattleState(false);
        }
    }
}
