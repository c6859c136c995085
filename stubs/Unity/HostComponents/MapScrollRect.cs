// Stand-in for the host program's MapScrollRect component (the map's scroll view with zoom).
using System;
using UnityEngine.UI;

public class MapScrollRect : ScrollRect
{
    private Action<float> _onScale;

    // onScale gets the zoom amount when the player pinches or scrolls the map (the host drives it).
    public void Init(Action<float> onScale)
    {
        _onScale = onScale;
    }
}
