// Stand-in for UnityEngine's Physics, Ray, RaycastHit and LayerMask (Unity engine, not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin
        {
            get { return m_Origin; }
            set { m_Origin = value; }
        }

        public Vector3 direction
        {
            get { return m_Direction; }
            set { m_Direction = value.normalized; }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }

        public Transform transform { get; internal set; }

        public Collider collider { get; internal set; }
    }

    // No physics world: a ray hits nothing.
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            return false;
        }
    }

    public struct LayerMask
    {
        // Unity's built-in layers; any other name gets the next free layer from 8 on the first lookup.
        private static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };
        private static int s_NextLayer = 8;

        public static int NameToLayer(string layerName)
        {
            int layer;
            // Unity gives -1 for a name that no layer has; here such a name gets a new layer, and
            // -1 comes only after layer 31 is taken.
            if (!s_Layers.TryGetValue(layerName, out layer))
            {
                if (s_NextLayer > 31)
                {
                    return -1;
                }
                layer = s_NextLayer++;
                s_Layers[layerName] = layer;
            }
            return layer;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                // So every name sets a bit here while layers last, where Unity skips names that no
                // layer has.
                int layer = NameToLayer(n);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
