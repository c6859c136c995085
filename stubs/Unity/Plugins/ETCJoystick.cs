// Stand-in for the EasyTouch Controls joystick (ETCJoystick, third party, not available here).
using UnityEngine;
using UnityEngine.Events;

// The on-screen joystick. onMove (direction) and onMoveEnd fire only when the host drives them:
// there is no touch screen here.
public class ETCJoystick : MonoBehaviour
{
    public UnityEvent<Vector2> onMove = new UnityEvent<Vector2>();
    public UnityEvent onMoveEnd = new UnityEvent();
    public RectTransform thumb;

    protected internal override bool RequiresRectTransform
    {
        get { return true; }
    }
}
