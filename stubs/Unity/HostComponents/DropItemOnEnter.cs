// Stand-in for the host program's DropItemOnEnter component (reports colliders entering a trigger).
using UnityEngine;

// There is no physics here: Action runs only when the host reports a collider entering.
public class DropItemOnEnter : MonoBehaviour
{
    public System.Action<Collider> Action;
}
