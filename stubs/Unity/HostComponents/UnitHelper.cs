// Stand-in for the host program's UnitHelper component (links a unit's GameObject to its script object).
using UnityEngine;

public class UnitHelper : MonoBehaviour
{
    // The hot-fix object that drives this GameObject.
    public object HotFixBase { get; private set; }

    public void SetHotFixBase(object hotFixBase)
    {
        HotFixBase = hotFixBase;
    }
}
