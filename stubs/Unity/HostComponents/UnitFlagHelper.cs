// Stand-in for the host program's UnitFlagHelper component (keeps a unit's name flag over its mount point).
using UnityEngine;

// Placing the flag on screen is drawing work, which there is none of here; it keeps the camera and mount.
public class UnitFlagHelper : MonoBehaviour
{
    private Camera _camera;
    private Transform _mount;

    public void Init(Camera camera, Transform mount)
    {
        _camera = camera;
        _mount = mount;
    }
}
