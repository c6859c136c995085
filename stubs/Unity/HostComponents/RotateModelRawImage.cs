// Stand-in for the host program's RotateModelRawImage component (drag a RawImage to turn a model).
using UnityEngine;

// Turning follows drags on the image, which happen only when the host drives them; this keeps the
// model, the camera and the settings.
public class RotateModelRawImage : MonoBehaviour
{
    private GameObject _model;
    private Camera _camera;
    private bool _inTop;
    private bool _canRotate = true;
    private Vector3 _axis = Vector3.up;

    public void Init(GameObject model, Camera camera = null, bool inTop = false)
    {
        _model = model;
        _camera = camera;
        _inTop = inTop;
    }

    public void RotateSwitch(bool canRotate)
    {
        _canRotate = canRotate;
    }

    public void SetAxis(Vector3 axis)
    {
        _axis = axis;
    }
}
