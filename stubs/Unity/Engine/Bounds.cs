// Stand-in for UnityEngine's Bounds and RectTransformUtility (Unity engine, not available here).
namespace UnityEngine
{
    /// <summary>
    /// Bounds keeps only min and max; RectTransformUtility maps screen points into a rectangle's
    /// local space and boxes a rectangle tree in the root's space.
    /// </summary>
    public struct Bounds
    {
        internal Vector3 m_Min;
        internal Vector3 m_Max;

        public Vector3 size
        {
            get { return m_Max - m_Min; }
        }
    }

    public static class RectTransformUtility
    {
        // The point of the rectangle's plane under screenPoint, in the rectangle's local space (a
        // null camera means the screen-space overlay, where world units are pixels).
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world;
            if (cam == null)
            {
                world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            }
            else
            {
                Vector3 camLocal = cam.transform.InverseTransformPointInternal(rect.position);
                world = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, camLocal.z));
            }
            localPoint = rect.InverseTransformPointInternal(world);
            // Always true here, unlike Unity, which returns false when the screen ray misses the
            // rectangle's plane.
            return true;
        }

        // Box around the rectangles of trans and of every RectTransform under it, in trans' space.
        public static Bounds CalculateRelativeRectTransformBounds(Transform trans)
        {
            Bounds b = new Bounds();
            bool any = false;
            Encapsulate(trans, trans, ref b, ref any);
            return b;
        }

        private static void Encapsulate(Transform root, Transform t, ref Bounds b, ref bool any)
        {
            RectTransform rt = t as RectTransform;
            if (rt != null)
            {
                Rect r = rt.rect;
                for (int i = 0; i < 4; i++)
                {
                    Vector3 corner = new Vector3(r.x + ((i & 1) == 0 ? 0f : r.width), r.y + ((i & 2) == 0 ? 0f : r.height), 0f);
                    Vector3 p = root.InverseTransformPointInternal(rt.TransformPointInternal(corner));
                    if (!any)
                    {
                        b.m_Min = p;
                        b.m_Max = p;
                        any = true;
                    }
                    else
                    {
                        b.m_Min = new Vector3(System.Math.Min(b.m_Min.x, p.x), System.Math.Min(b.m_Min.y, p.y), System.Math.Min(b.m_Min.z, p.z));
                        b.m_Max = new Vector3(System.Math.Max(b.m_Max.x, p.x), System.Math.Max(b.m_Max.y, p.y), System.Math.Max(b.m_Max.z, p.z));
                    }
                }
            }
            for (int i = 0; i < t.m_Children.Count; i++)
            {
                Encapsulate(root, t.m_Children[i], ref b, ref any);
            }
        }
    }
}
