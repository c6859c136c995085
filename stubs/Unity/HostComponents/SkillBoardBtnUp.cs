// Stand-in for the host program's SkillBoardBtnUp component (a skill button's release and cooldown).
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class SkillBoardBtnUp : MonoBehaviour
{
    // Called when the pointer is released on the button (the host raises it).
    public Action<PointerEventData> OnMouseUp;

    private float _cd;
    private bool _skillCD;
    private Transform _effect;

    // Shows a cooldown of cd seconds: the skill's own (skillCD) or the shared one.
    public void SetCD(float cd, bool skillCD = true)
    {
        _cd = cd;
        _skillCD = skillCD;
    }

    // The effect shown on the button when it is ready.
    public void SetEffect(Transform effect)
    {
        _effect = effect;
    }
}
