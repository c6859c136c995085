// Stand-in for UnityEngine's Collider, CapsuleCollider and Rigidbody (Unity engine, not available here).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger { get; set; }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;
    }

    public class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;
    }
}
