/*
 * Singleton camera rig that builds the main camera at Awake and places it every LateUpdate. In
 * look-at mode it either pins to a fixed point aimed at a target or eases toward a stored pose.
 * Otherwise it orbits a pivot 1.5 units above the follow target, using input rotation and zoom, or
 * a fixed 35 degree view at distance 6 unless ViewAngle is 2. Each frame the position is lifted
 * over blocking scene height, pulled in front of geometry between pivot and camera, and jittered
 * while a shake is active.
 */
using System;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Logic.Fight;
using Lannono.View.Base;

namespace Lannono.View
{
    public class CameraController : SingletonBehaviour<CameraController>
    {
        /// <summary>
        /// damping scales the per-frame slerp in look-at mode: a deltaTime of 0.016 times 3 moves
        /// about 5% of the way each frame.
        /// </summary>
        public float damping = 3;
        public float edgeBorder = 0.1f;

        public float horizontalSpeed = 360.0f;
        public float verticalSpeed   = 120.0f;

        /// <summary>
        /// Pitch limits in degrees, applied to y in the orbit view.
        /// </summary>
        public float minVertical = 1f;
        public float maxVertical = 85;

        /// <summary>
        /// Orbit distance is distance plus input zoom, clamped to minDis..maxDis. A zoom of 10 is
        /// first clamped to 8, then 1 + 8 = 9 is clamped to 8.
        /// </summary>
        public float distance = 1f;
        public float maxDis   = 8f;
        public float minDis   = 1f;

        /// <summary>
        /// Accumulated yaw and pitch from input; they persist across frames so the orbit keeps its
        /// angle.
        /// </summary>
        private float x;
        private float y;
        /// <summary>
        /// Last computed orbit pose. rotation is also the base for shake jitter, and position is
        /// the centre of the final shake call.
        /// </summary>
        private UnityEngine.Quaternion rotation;
        private UnityEngine.Vector3 position;
        private UnityEngine.Vector3 _offset;
        private UnityEngine.Vector3 lookAtPos = UnityEngine.Vector3.zero;
        private UnityEngine.Quaternion targetR = UnityEngine.Quaternion.identity;
        public UnityEngine.Animator camAnimator;
        public UnityEngine.Transform Target { private get; set; }
        public UnityEngine.Camera MainCamera { get; private set; }

        public bool Shaking;
        public float ShakeDecay;
        public float ShakeIntensity;
        private float shakeTime;

        private bool isLookAt;
        private UnityEngine.Transform lookAtTarget;

        public override void Awake()
        {
            // The rig starts pitched 30 degrees down.
            transform.rotation = UnityEngine.Quaternion.Euler(30, 0, 0);

            // The culling mask is the complement of the UI mask, so this camera skips UI layers;
            // it uses depth 2 and gets this rig's transform as the parent argument.
            MainCamera = CreateCamera("MainCamera",
                          UnityEngine.CameraClearFlags.SolidColor, ~LayerName.UIMask,
                          2, transform);

            MainCamera.backgroundColor = UnityEngine.Color.black;

            var obj = MainCamera.gameObject;
            obj.tag = "MainCamera";
            obj.AddComponent<UnityEngine.AudioListener>();

            MainCamera.nearClipPlane = 0.1f;

            camAnimator = obj.AddComponent<UnityEngine.Animator>();
            camAnimator.runtimeAnimatorController = UnityEngine.Resources.Load("Prefabs/CameraAnim/CameraAnim") as UnityEngine.RuntimeAnimatorController;

            UnityEngine.Shader.Find("PG/XRay");
            // Sets the global _XRayColor value that any shader reading that property will use.
            UnityEngine.Shader.SetGlobalColor("_XRayColor", new UnityEngine.Color(.5f, 1, 1, 1));
        }

        private UnityEngine.Camera CreateCamera(string name, UnityEngine.CameraClearFlags clearFlags, int cullingMask, float depth, UnityEngine.Transform parent)
        {
            var go = new UnityEngine.GameObject(name);
            var cam = go.AddComponent<UnityEngine.Camera>();
            go.AddComponent<UnityEngine.FlareLayer>();
            cam.clearFlags = clearFlags;
            cam.cullingMask = cullingMask;
            cam.depth = depth;
            cam.farClipPlane = 260;
            parent.SetParent2(cam.transform);
            return cam;
        }

        public void CameraLookAt(UnityEngine.Vector3 pos, UnityEngine.Transform target, UnityEngine.Vector3 offset, bool changeCulling = true)
        {
            // A second call while already in look-at mode is ignored; ExitCameraLookAt must run
            // first.
            if (isLookAt) return;

            lookAtPos = pos;
            lookAtTarget = target;

            // Target pitch comes from offset.x, while yaw and roll keep the rig's current angles.
            // The whole offset is also added to the target's position when aiming.
            UnityEngine.Vector3 angle = new UnityEngine.Vector3(offset.x, transform.eulerAngles.y, transform.eulerAngles.z);
            targetR = UnityEngine.Quaternion.Euler(angle);
            isLookAt = true;

            _offset = offset;
        }

        public void ExitCameraLookAt(bool changeCulling = true)
        {
            // Clears the look-at state so LateUpdate resumes the follow path on the next frame.
            isLookAt = false;
            lookAtPos = UnityEngine.Vector3.zero;
            targetR = UnityEngine.Quaternion.identity;
            lookAtTarget = null;
        }


        public override void LateUpdate()
        {
            if (isLookAt)
            {
                // With a target, the rig snaps to the point and aims at target plus offset.
                // Without one, it eases toward the stored point and pitch.
                if (lookAtTarget != null)
                {
                    transform.position = lookAtPos;
                    transform.LookAt(lookAtTarget.position + _offset);
                }
                else
                {

                    transform.rotation = UnityEngine.Quaternion.Slerp(transform.rotation, targetR, UnityEngine.Time.deltaTime * damping);
                    transform.position = UnityEngine.Vector3.Slerp(transform.position, lookAtPos, UnityEngine.Time.deltaTime * damping);
                }
                return;
            }
            // The follow path needs a Target; without one the camera is left where it is.
            if (Target == null) return;

            // Only a stored ViewAngle of 2 enables the free orbit; any other value, including an
            // unset one, uses the fixed view.
            var isFirstView = UnityEngine.PlayerPrefs.GetInt("ViewAngle", 0) != 2;

            var interTime = UnityEngine.Time.deltaTime;

            var u = 0f;
            if (!isFirstView)
            {
                // Input is scaled by degrees per second and frame time: 0.5 * 360 * 0.02 gives 3.6
                // degrees of yaw.
                x += Singleton<global::InputManager>.Instance.camera_rot.x * horizontalSpeed * interTime;
                y -= Singleton<global::InputManager>.Instance.camera_rot.y * verticalSpeed * interTime;
                
                y = ClampAngle(y, minVertical, maxVertical);
                
                rotation = GetQuaternion(x, y);
                
                // The zoom is clamped back into the input manager, so its stored value never
                // exceeds maxDis.
                Singleton<global::InputManager>.Instance.camera_dis = UnityEngine.Mathf.Clamp(Singleton<global::InputManager>.Instance.camera_dis, 0, maxDis);

                u = distance + Singleton<global::InputManager>.Instance.camera_dis;
                u = UnityEngine.Mathf.Clamp(u, minDis, maxDis);
            }
            else
            {
                rotation = UnityEngine.Quaternion.Euler(35f, 0, 0);
                u = 6;
            }

            var tempTarget = Target.position + UnityEngine.Vector3.up * 1.5f;
            // The camera sits u units behind the pivot along the current rotation.
            position = rotation * new UnityEngine.Vector3(0, 0, -u) + tempTarget;

            var h = Singleton<Scene>.Instance.CameraHeight(position, out bool block);
            // If the scene reports a blocking height less than 1 unit below the camera, the camera
            // is lifted to 1 unit above it: h = 4.5 with y = 5 moves y to 5.5.
            if (block && position.y - h < 1)
            {
                position.y = h + 1f;
            }

            if (needDamping)
            {
                // The factor is a fixed 0.9 per frame, not scaled by time. Without damping only
                // the position is set, because LookAt below sets the rotation.
                transform.rotation = UnityEngine.Quaternion.Slerp(transform.rotation, rotation, 0.9f);
                transform.position = UnityEngine.Vector3.Slerp(transform.position, position, 0.9f);
            }
            else
            {
                transform.position = position;
            }

            transform.LookAt(tempTarget);

            CheckRay();
        }

        public bool needDamping = false;

        /// <summary>
        /// Casts from the pivot toward the camera, over the camera-target distance, against
        /// terrain, default and scene layers. On a hit the camera moves one unit from the hit point
        /// toward the target and re-aims at the pivot.
        /// </summary>
        private void CheckRay()
        {
            var rayOrigin = new UnityEngine.Ray();
            rayOrigin.direction = transform.position - Target.position;
            rayOrigin.origin = Target.position + UnityEngine.Vector3.up * 1.5f;
            UnityEngine.RaycastHit hit;
            if (UnityEngine.Physics.Raycast(rayOrigin, out hit, UnityEngine.Vector3.Distance(transform.position, Target.position), LayerName.TerrainMask | LayerName.DefaultMask | LayerName.SceneMask))
            {
                var dis = transform.position - Target.position;
                var pos = hit.point - dis.normalized;
                transform.position = pos;
                transform.LookAt(Target.position + UnityEngine.Vector3.up * 1.5f);
                // On a hit, the shake is applied around the hit point and then again around the
                // orbit position below. Both calls advance the shake timers, and the later one
                // sets the final position.
                CameraShakeUpdate(hit.point);
            }
            CameraShakeUpdate(position);
        }

        private void CameraShakeUpdate(UnityEngine.Vector3 pos)
        {
            if (!Shaking)
                return;

            // The shake runs while both intensity and remaining time are positive. Intensity drops
            // by ShakeDecay per second, and once either value reaches 0 Shaking is cleared.
            if (ShakeIntensity > 0 && shakeTime > 0)
            {
                transform.position = pos + UnityEngine.Random.insideUnitSphere * ShakeIntensity;
                // Jitter is added directly to each component of the orbit rotation quaternion, up
                // to a fifth of the intensity either way.
                transform.rotation = new UnityEngine.Quaternion(
                    rotation.x + UnityEngine.Random.Range(-ShakeIntensity, ShakeIntensity) * .2f,
                    rotation.y + UnityEngine.Random.Range(-ShakeIntensity, ShakeIntensity) * .2f,
                    rotation.z + UnityEngine.Random.Range(-ShakeIntensity, ShakeIntensity) * .2f,
                    rotation.w + UnityEngine.Random.Range(-ShakeIntensity, ShakeIntensity) * .2f);
                ShakeIntensity -= ShakeDecay * UnityEngine.Time.deltaTime;
                shakeTime -= UnityEngine.Time.deltaTime;
            }
            else
            {
                Shaking = false;
            }
        }

        public void DoShake(float decay, float intensity, int time)
        {
            ShakeDecay = decay;
            ShakeIntensity = intensity;
            // time is in milliseconds: 500 becomes 0.5 seconds.
            shakeTime = time / 1000f;
            Shaking = true;
        }

        private static float ClampAngle(float angle, float min, float max)
        {
            // Wraps by at most one turn before clamping: -370 becomes -10, which then clamps to
            // minVertical.
            if (angle < -360f)
                angle += 360f;
            if (angle > 360f)
                angle -= 360f;

            return UnityEngine.Mathf.Clamp(angle, min, max);
        }

        private UnityEngine.Quaternion GetQuaternion(float x, float y)
        {
            var mainRole = Singleton<Scene>.Instance.MainRole;

            // Pitch comes from y and yaw from x, with roll fixed at 0.
            return UnityEngine.Quaternion.Euler(y, x, 0);
        }
    }
}
