/*
 * Turns player input into movement and camera control. The joystick sends its direction to
 * InputManager on the ground plane and raises EvtPlayerHandling once per press, which hides the
 * tap-to-walk marker. FingerGestures callbacks track fingers that start outside UI. One dragging
 * finger sets _cameraRot, which Update turns into a unit rotation direction each frame. Two
 * fingers adjust camera distance by pinching. When the HitToWalk preference is 1, a tap without a
 * drag sends the main role walking to the touched ground. Init must be called to hook the finger
 * events; OnDestroy unhooks them and removes the marker.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.EventSystems;
using Resources = UnityEngine.Resources;

namespace Lannono.UI.Common
{
    using Scene = Lannono.Logic.Fight.Scene;
    public class SimpleMove : CustomUI
    {
        /// <summary>
        /// Event ids used with EvtDispatcher. EvtStopMoving's payload must be a boxed bool, which
        /// becomes _canMove.
        /// </summary>
        private const int EvtStopMoving = 10756;
        private const int EvtPlayerHandling = 11900;

        //UI界面的摇杆
        private ETCJoystick _etcj;
        private Transform _moveEffect;
        /// <summary>
        /// 能否移动
        /// </summary>
        private bool _canMove = true;

        /// <summary>
        /// Set on the first joystick move of a press and cleared in OnMoveEnd, so EvtPlayerHandling
        /// is dispatched once per press.
        /// </summary>
        private bool _inPlayerHandling;
        private Vector3 _padDir;

        //缩放
        private float _lastFrameDistanceBetween2Finger;

        #region 触屏旋转角色

        private int _cameraRotFingerID = -1;
        private Vector2 _cameraRotStartPos = Vector2.zero;
        private Vector3 _cameraRot = Vector3.zero;
        private Vector3 _lastFrameCameraRot = Vector3.zero;
        private bool _canDragMove = false; //判断拖动起点是否位于屏幕外

        /// <summary>
        /// Positions of fingers that went down outside UI, keyed by finger index. Its count chooses
        /// rotation (one) or pinch (more), and it gates tap-to-walk.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, Vector2> _fingerInfos =
            new System.Collections.Generic.Dictionary<int, Vector2>();

        #endregion

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Awake()
        {
            EvtDispatcher.Register(EvtStopMoving, StopMoving);
            EvtDispatcher.Register(EvtPlayerHandling, OnPlayerHandling);

            // The misc table gives the effect id. That effect's row supplies the prefab path under
            // Prefabs/FX/ and a uniform scale for the walk-target marker.
            int effectId =
                MiscHash.GetUnit("scene_move_effect_id", true).value;
            EffectData effUnit = EffectHash.GetUnit(effectId, true);
            this._moveEffect = ResourceMgr.Instantiate("Prefabs/FX/" + effUnit.path).transform;
            _moveEffect.transform.localScale = Vector3.one * effUnit.scale;
            // The marker survives scene loads, so OnDestroy removes it explicitly with
            // DestroyImmediate.
            Object.DontDestroyOnLoad(_moveEffect);
        }

        public override void Start()
        {
			// JoystickZone is found as a sibling of the bottom canvas under that canvas's parent.
			// An ETCJoystick is added if the object lacks one.
			GameObject joystickGo = UIRoot.GetCanvas(CanvasLevel.Bottom).parent.Find("JoystickZone").gameObject;
			_etcj = joystickGo.GetComponent<ETCJoystick>();
			if (_etcj == null)
			{ _etcj = joystickGo.AddComponent<ETCJoystick>(); }
            _etcj.onMove.AddListener(OnMove); //设置方向改变时的回调方法
            _etcj.onMoveEnd.AddListener(OnMoveEnd); //设置松开摇杆时的回调方法
            _etcj.thumb = _etcj.transform.Find("MyJoystick/Thumb").rectTransform(); //获取控制摇杆滑动的子物体
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            InitFinger();
        }

        public void HidJoystick()
        {
            if (_etcj != null)
            {
                _etcj.gameObject.SetActive(false);
            }
        }

        public void ShowJoystick()
        {
            if (_etcj != null)
            {
                _etcj.gameObject.SetActive(true);
            }
        }

        private void OnPlayerHandling(object obj)
        {
            OnMoveOver();
        }

        //当打摇杆时的回调函数
        void OnMove(Vector2 dir)
        {
            if (_canMove)
            {
                // The 2D stick direction maps to x and z, giving movement on the horizontal plane.
                // Nothing is sent while _canMove is false.
                InputManager.Instance.UpdateScreenTouchMove(new Vector3(dir.x, 0f, dir.y));
                if (!_inPlayerHandling)
                {
                    // OnPlayerHandling is registered for this event, so starting joystick movement
                    // hides any tap-to-walk marker.
                    EvtDispatcher.Dispatch(EvtPlayerHandling);
                    _inPlayerHandling = true;
                }
            }
        }

        private void StopMoving(object canMove)
        {
            _canMove = (bool)canMove;
        }

        //摇杆松开的时候回调函数
        void OnMoveEnd()
        {
            InputManager.Instance.UpdateScreenTouchMoveEnd();
            _inPlayerHandling = false;
        }

        //在销毁的时候调用
        public override void OnDestroy()
        {
            EvtDispatcher.Remove(EvtStopMoving, StopMoving);
            EvtDispatcher.Remove(EvtPlayerHandling, OnPlayerHandling);
            FingerGestures.OnFingerDown -= OnFingerDown;
            FingerGestures.OnFingerDragMove -= OnFingerDragMove;
            FingerGestures.OnFingerUp -= OnFingerUp;
            DestroyImmediate(_moveEffect.gameObject);
        }

        #region 屏幕旋转部分

        /// <summary>
        /// 旋转照相机
        /// </summary>
        private void InitFinger()
        {
            if (!FingerGestures.Instance)
            {
                var prefabName = Application.isEditor ? "Mouse Gestures" : "Mouse Gestures";
                var fgPrefab = Resources.Load(prefabName) as GameObject;
                var fg = fgPrefab.GetComponent<FingerGestures>();
                Debug.Log("Creating FingerGestures using " + fg.name);
                Object.Instantiate(fg).name = fg.name;
            }
            // The finger handlers are hooked whether this call creates FingerGestures or an
            // instance already exists.
            FingerGestures.OnFingerDown += OnFingerDown;
            FingerGestures.OnFingerDragMove += OnFingerDragMove;
            FingerGestures.OnFingerUp += OnFingerUp;
        }

        private void OnFingerDown(int fingerIndex, Vector2 fingerPos)
        {
            // Only touches that begin outside every UI element are tracked. isCameraRotTouch is
            // set true here and stays true only until a drag, which lets OnFingerUp recognise a
            // plain tap.
            if (!IsPointerOverUIObject(fingerPos)) //支点位于屏幕外
            {
                _canDragMove = true;
                InputManager.Instance.isCameraRotTouch = true;
                _cameraRotFingerID = fingerIndex;
                _cameraRotStartPos = fingerPos;
                _fingerInfos[fingerIndex] = fingerPos;
            }
        }

        private void OnFingerDragMove(int fingerIndex, Vector2 fingerPos,
            Vector2 delta)
        {
            if (Input.touchCount > 1)
            {
                if (IsPointerOverUIObject(Input.GetTouch(1).position)) //支点位于屏幕内
                {
                    return;
                }
            }

            // Any drag clears the tap flag, so releasing after a drag never triggers tap-to-walk.
            InputManager.Instance.isCameraRotTouch = false;
            if (_fingerInfos.Count == 1)
            {
                // Rotation uses the offset from where the finger went down, not the per-event
                // delta. Update turns it into a frame-to-frame difference.
                _cameraRot = (fingerPos - _cameraRotStartPos);
            }
            else if (_fingerInfos.Count > 1)
            {
                // Touches 0 and 1 are read from Input directly. Spreading them lowers camera_dis
                // by 5 per second of frame time (about 0.08 per frame at 60 fps), and pinching
                // raises it at the same rate.
                var _distanceBetween2Finger = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                //增大
                if (_distanceBetween2Finger > _lastFrameDistanceBetween2Finger)
                {
                    InputManager.Instance.camera_dis -= Time.deltaTime*5;
                }
                else if (_distanceBetween2Finger < _lastFrameDistanceBetween2Finger)
                {
                    InputManager.Instance.camera_dis += Time.deltaTime*5;
                }
                _lastFrameDistanceBetween2Finger = _distanceBetween2Finger;
            }
        }

        private void OnMoveOver()
        {
            this._moveEffect.gameObject.SetActive(false);
        }


        private void OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
        {
            if (PlayerPrefs.GetInt("HitToWalk", 0) == 1)
            {
                //如果不是长按屏幕则进行以下判断，并且不存在2个点以上的触碰点
                if (InputManager.Instance.isCameraRotTouch && _fingerInfos.Count == 1)
                {
                    // The mask starts with the terrain bit, and each XOR flips another layer's
                    // bit. Monsters and roles in the mask can stop the ray, but only terrain or
                    // trigger hits lead to a move.
                    int layerMask = 1 << LayerName.TerrainLayer;
                    layerMask = layerMask ^ (1 << LayerName.TriggerLayer);
                    layerMask = layerMask ^ (1 << LayerName.MonsterLayer);
                    layerMask = layerMask ^ (1 << LayerName.RoleLayer);
                    RaycastHit hitInfo;
                    // The ray starts from Input.mousePosition rather than the fingerPos argument
                    // and reaches at most 100 units.
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitInfo, 100f, layerMask))
                    {
                        if (hitInfo.collider.gameObject.layer == LayerName.TerrainLayer ||
                            hitInfo.collider.gameObject.layer == LayerName.TriggerLayer)
                        {
                            if (Scene.Instance.MainRole != null && Scene.Instance.MainRole.Transform != null)
                            {
                                // The hit point is snapped to a walkable position and the marker
                                // is placed there. OnMoveOver is passed for both callbacks, so the
                                // marker is hidden through either one.
                                var pos = Scene.Instance.MainRole.GetWalkablePos(hitInfo.point, true);
                                this._moveEffect.gameObject.SetActive(true);
                                this._moveEffect.position = pos;
                                Scene.Instance.MainRole.AutoMove(pos, 0.5f, OnMoveOver, OnMoveOver); //自动寻路
                            }
                        }
                    }
                }
            }
            // Every finger release resets rotation and the tap flag, then forgets that finger.
            // Fingers that began over UI were never recorded, hence the ContainsKey check.
            _canDragMove = false;
            _cameraRot = Vector3.zero;
            InputManager.Instance.isCameraRotTouch = false;
            if (_fingerInfos.ContainsKey(fingerIndex))
            {
                _fingerInfos.Remove(fingerIndex);
            }
        }

        #endregion

        /// <summary>
        /// 判断当前坐标点是否在UI对象内
        /// </summary>
        /// <param name="screenPos"></param>
        /// <returns></returns>
        public static bool IsPointerOverUIObject(Vector2 screenPos)
        {
            // Raycasts through every raycaster of the current EventSystem at the point. Any hit at
            // all counts as being over UI.
            PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
            eventDataCurrentPosition.position = new Vector2(screenPos.x, screenPos.y);
            var results = new System.Collections.Generic.List<RaycastResult>();
            EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
            return results.Count > 0;
        }

        public override void Update()
        {
            // With no active drag, the camera rotation input is zeroed each frame.
            if (this._cameraRot == Vector3.zero)
            {
                InputManager.Instance.camera_rot = Vector3.zero;
                return;
            }
            Vector3 cameraDelta = this._cameraRot - this._lastFrameCameraRot;
            // Frame movements with a squared length under 10 (under about 3.2 pixels) are dropped.
            // For example, moving from (0,0) to (5,0) gives 25, so camera_rot becomes (1,0,0).
            // Only the direction is sent, not the speed.
            if (cameraDelta.sqrMagnitude < 10f)
            {
                cameraDelta = Vector3.zero;
            }
            InputManager.Instance.camera_rot = cameraDelta.normalized;
            // The last value is stored even when the delta was dropped, so small per-frame motions
            // never add up to a turn.
            this._lastFrameCameraRot = this._cameraRot;
        }
    }
}
