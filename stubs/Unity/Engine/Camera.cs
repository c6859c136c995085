// Stand-in for UnityEngine's Camera and CameraClearFlags (Unity engine, not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's CameraClearFlags also has Depth (3) and Nothing (4), which this stub leaves out.
    /// </summary>
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2
    }

    // Nothing is drawn; the projections use the camera's transform, field of view (or orthographic
    // size) and the whole screen.
    public class Camera : Behaviour
    {
        private static readonly List<Camera> s_Enabled = new List<Camera>();

        public float depth { get; set; }

        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public RenderTexture targetTexture { get; set; }

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float fieldOfView { get; set; } = 60f;

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public int cullingMask { get; set; } = -1;

        public float[] layerCullDistances { get; set; } = new float[32];

        public Color backgroundColor { get; set; }

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                for (int i = 0; i < s_Enabled.Count; i++)
                {
                    Camera c = s_Enabled[i];
                    if (c != null && c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        protected internal override void OnEnable()
        {
            s_Enabled.Add(this);
        }

        protected internal override void OnDisable()
        {
            s_Enabled.Remove(this);
        }

        public void Render()
        {
        }

        // Half extents of the view at distance 1 (perspective) or in world units (orthographic).
        private Vector2 HalfExtents()
        {
            // Only the full Screen size is used, and rect and targetTexture are stored but never
            // read, while Unity projects into the camera's pixel rect.
            float aspect = Screen.width / (float)Screen.height;
            float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPointInternal(position);
            Vector2 half = HalfExtents();
            float d = orthographic || local.z == 0f ? 1f : local.z;
            float nx = local.x / (d * half.x);
            float ny = local.y / (d * half.y);
            return new Vector3((nx * 0.5f + 0.5f) * Screen.width, (ny * 0.5f + 0.5f) * Screen.height, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtents();
            float nx = position.x / Screen.width * 2f - 1f;
            float ny = position.y / Screen.height * 2f - 1f;
            float d = orthographic ? 1f : position.z;
            Vector3 local = new Vector3(nx * half.x * d, ny * half.y * d, position.z);
            return transform.TransformPointInternal(local);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            if (orthographic)
            {
                Vector3 o = ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
                return new Ray(o, transform.forward);
            }
            // Unity starts a perspective ray on the near clip plane, but this stub starts it at
            // the camera's position.
            Vector3 origin = transform.position;
            Vector3 p = ScreenToWorldPoint(new Vector3(pos.x, pos.y, 1f));
            return new Ray(origin, p - origin);
        }

        internal static void Reset()
        {
            s_Enabled.Clear();
        }
    }
}
