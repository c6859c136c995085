// Stand-in for the host program's OnPointHold component (press-and-hold on a UI element).
using System;
using UnityEngine;

// onHold runs after the pointer has been held down for holdTime seconds and onUp when it is
// released; pointer presses happen only when the host drives them.
public class OnPointHold : MonoBehaviour
{
    private float _holdTime;
    private Action _onHold;
    private Action _onUp;

    public void Init(float holdTime, Action onHold, Action onUp)
    {
        _holdTime = holdTime;
        _onHold = onHold;
        _onUp = onUp;
    }
}
