// Stand-in for the host program's HollowOutMask component (a dark overlay with a hole over a target).
using UnityEngine;
using UnityEngine.UI;

public class HollowOutMask : Graphic
{
    private RectTransform _target;

    // The overlay leaves the target's rect uncovered.
    public void SetTarget(RectTransform target)
    {
        _target = target;
    }
}
