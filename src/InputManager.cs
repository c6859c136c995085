/*
 * Turns keyboard, mouse and touch-gesture input into callbacks once per frame. Update polls keys
 * into the button arrays and the keyboard axes into pad_dir. It then fires the button actions per
 * index, fires pad actions by comparing pad_dir with the previous frame, and raycasts mouse clicks
 * against registered TouchContexts. LateUpdate clears the one-frame down and up flags, so Update
 * must run first in each frame. padInputType and btnInputType record which source owns the pad and
 * each button.
 */
using Lannono.Logic.Culture;
using System;
using System.Collections.Generic;
using UnityEngine;
using Lannono.Base;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 移动、战斗、摄像机等输入管理
/// </summary>
public class InputManager : Singleton<InputManager>
{


    /// <summary>
    /// Each action gets a button index from 0 to InputKeyType.Max minus one. Down and Up fire for
    /// one frame only; Press fires every frame while the button is held.
    /// </summary>
    public Action<int> InputButtonDown;
    public Action<int> InputButtonUp;
    public Action<int> InputButtonPress;

    /// <summary>
    /// 点击  model，目前有NPC ，怪物， 宠物
    /// </summary>
    public Action<GameObject> InputClickItem;


    /// <summary>
    /// 按下摇杆
    /// </summary>
    public Action<Vector3> InputPadDown;
    public Action InputPadUp;
    /// <summary>
    /// 按住摇杆移动
    /// </summary>
    public Action<Vector3> InputPadMove;



    /// <summary>
    /// 触摸：摄像头转动
    /// </summary>
    public bool isCameraRotTouch;
    public bool isPadTouch;


    public bool enableDebug = false;


    /// <summary>
    /// Pairs a clickable behaviour with its click callbacks. Either callback may be null, and
    /// Update checks for null before calling one.
    /// </summary>
    public class TouchContext
    {
        public TouchContext(HotFixBase behaviour, Action<HotFixBase> onClickUp, Action<HotFixBase> onClickDown)
        {
            Behaviour = behaviour;
            OnClickUp = onClickUp;
            OnClickDown = onClickDown;
        }

        public HotFixBase Behaviour { get; private set; }
        public Action<HotFixBase> OnClickUp { get; private set; }
        public Action<HotFixBase> OnClickDown { get; private set; }
    }

    /// <summary>
    /// m_tcs keeps contexts in registration order. m_types counts registrations per HotFixBase
    /// type, so Ray scans m_tcs only for types that have a count.
    /// </summary>
    List<TouchContext> m_tcs = new List<TouchContext>();
    Dictionary<Type, int> m_types = new Dictionary<Type, int>();

    public enum InputKeyType
    {
        AttackA,        // 普通攻击A
        AttackB,        // 普通攻击B
        AttackC,        // 普通攻击C

        SkillA,         // 技能A-作为法师技能行为
        SkillB,         // 技能B-作为刺客技能行为
        SkillC,         // 技能C-作为战士技能行为

        SkillD,         // 技能D-死亡骑士训练技能
        SkillE,         // 技能E-

        /// <summary>
        /// Max is 8, counting AttackA through SkillE, and it sizes the button arrays. SkillF to
        /// SkillH (11 to 13) fall outside the arrays, so SetButtonDown and SetButtonUp ignore them.
        /// </summary>
        Max,            // 技能最大个数

        SkillF = 11,
        SkillG = 12,
        SkillH = 13,        // 技能H-
        SkillMax = 14,      // 技能最大个数

    }

    public enum InputType
    {
        None,
        Keyboard,
        ScreenTouch

    }
    /// <summary>
    /// None lets the keyboard claim the pad. ScreenTouch stops keyboard polling until
    /// UpdateScreenTouchMoveEnd runs.
    /// </summary>
    InputType padInputType;
    InputType[] btnInputType = new InputType[(int)(InputKeyType.Max)];
    /// <summary>
    /// Clicks hit only colliders on the Role and Monster layers.
    /// </summary>
    int Mask = LayerName.RoleMask | LayerName.MonsterMask;

    public InputManager()
    {
        padInputType = InputType.None;
        InitFingerGestures();
    }
    public void Update()
    {
            clickedItem = null;

            // Polling first means the events below already include this frame's key changes.
            UpdateKeyboardForButton();

            UpdateKeyboardForPad();

            for (int i = 0; i < (int)(InputKeyType.Max); ++i)
            {
                if (buttonDown[i] && InputButtonDown != null)
                {
                    InputButtonDown(i);
                }

                if (buttonUp[i] && InputButtonUp != null)
                {
                    InputButtonUp(i);
                }

                if (buttonPress[i] && InputButtonPress != null)
                {
                    InputButtonPress(i);
                }
            }

            // zero to non-zero fires InputPadDown; non-zero to non-zero fires InputPadMove;
            // non-zero to zero fires InputPadUp; zero to zero fires nothing. If InputPadMove has
            // no listener, a held pad reaches the last branch and fires InputPadDown every frame.
            if (pad_dir == Vector3.zero)
            {
                if (lastFramePadDir != Vector3.zero)
                {
                    if (InputPadUp != null)
                    {
                        InputPadUp();
                    }
                }
            }
            else if (lastFramePadDir != Vector3.zero && InputPadMove != null)
            {
                InputPadMove(pad_dir);
            }
            else
            {
                if (InputPadDown != null)
                {
                    InputPadDown(pad_dir);
                }
            }
            lastFramePadDir = pad_dir;



            // Without a main camera, click raycasts and scroll zoom are skipped, but the button
            // and pad events above have already fired.
            if (Camera.main == null) return;


            if (Input.GetMouseButtonDown(0))
            {
                var tc = Ray(false);
                if (tc != null)
                {
                    if (tc.OnClickDown != null)
                        tc.OnClickDown(tc.Behaviour);
                    // InputClickItem is invoked only when a listener is attached.
                    if (tc.Behaviour.transform != null && InputClickItem != null)
                        InputClickItem(tc.Behaviour.transform.gameObject);
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // Contexts made for unregistered types have null callbacks, so a release over them
                // does nothing.
                var tc = Ray(true);
                if (tc != null)
                {
                    if (tc.OnClickUp != null)
                        tc.OnClickUp(tc.Behaviour);
                }
            }


            // Scrolling up lowers camera_dis; a delta of 1 takes the default 10 to 9. No clamp is
            // applied.
            camera_dis -=  Input.mouseScrollDelta.y;


    }

    /// <summary>
    /// True when the EventSystem's raycasters find any UI element at the point. World clicks and
    /// finger-downs there are then ignored.
    /// </summary>
    private bool IsPointerOverUIObject(Vector2 screenPos)
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(screenPos.x, screenPos.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    /// <summary>
    /// Returns null when the pointer is over UI, when nothing on the masked layers lies within 1000
    /// units, or when the hit has no UnitHelper. If the hit's HotFixBase type is registered, it
    /// returns the context whose transform matches, or null if none matches. Otherwise it returns a
    /// new context with no callbacks.
    /// </summary>
    public TouchContext Ray(bool clickUp = false)
    {
        RaycastHit hit;

        if (!IsPointerOverUIObject(Input.mousePosition))
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000, Mask))
            {
                var unitHelper = hit.transform.GetComponent<UnitHelper>();
                var hasType = false;
                if (unitHelper != null)
                {
                    // Types must match exactly, so a subclass of a registered type counts as
                    // unregistered.
                    foreach (var t in m_types.Keys)
                    {
                        if ((unitHelper.HotFixBase).GetType() == t)
                        {
                            hasType = true;
                            break;
                        }
                    }
                    if (hasType)
                    {
                        foreach (var m_tc in m_tcs)
                        {
                            var trans = m_tc.Behaviour.transform;
                            // A registered context matches only when its transform is the hit
                            // transform. When several match, the first in registration order wins.
                            if (trans == hit.transform)
                            {
                                return m_tc;
                            }

                        }
                    }
                    else
                    {
                        return new TouchContext(unitHelper.HotFixBase as HotFixBase, null, null);
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Appends a context and raises the count for the type of the HotFixBase on the behaviour's
    /// UnitHelper. The GameObject needs a UnitHelper. Registering one behaviour twice adds two
    /// contexts and a count of 2.
    /// </summary>
    public void Register(HotFixBase behaviour, Action<HotFixBase> onClickUp, Action<HotFixBase> onClickDown)
    {

        var tc = new TouchContext(behaviour, onClickUp, onClickDown);
        m_tcs.Add(tc);
        Type type = behaviour.gameObject.GetComponent<UnitHelper>().HotFixBase.GetType();
        if (!m_types.ContainsKey(type))
        {
            m_types.Add(type, 1);
        }
        else
        {
            m_types[type] += 1;
        }



    }

    /// <summary>
    /// Drops every context for this behaviour, then lowers the count keyed by behaviour.GetType()
    /// once and removes the key at zero. For example, two behaviours of one type leave a count of 1
    /// after one Remove.
    /// </summary>
    public void Remove(HotFixBase behaviour)
    {
        m_tcs.RemoveAll(it => it.Behaviour == behaviour);
        Type type = behaviour.GetType();
        if (m_types.ContainsKey(type))
        {
            m_types[type] -= 1;
            if (m_types[type] <= 0)
            {
                m_types.Remove(type);
            }
        }
    }

    /// <summary>
    /// buttonPress is not cleared here; it stays set until SetButtonUp.
    /// </summary>
    public void LateUpdate()
    {

        ResetButtonUps();
        ResetButtonDowns();

    }










    /// <summary>
    /// J and K map to AttackA and AttackB, and U, I, O and L map to SkillA to SkillD. AttackC and
    /// SkillE get no key.
    /// </summary>
    void UpdateKeyboardForButton()
    {
        UpdateGetKey(KeyCode.J, InputKeyType.AttackA);
        UpdateGetKey(KeyCode.K, InputKeyType.AttackB);

        UpdateGetKey(KeyCode.U, InputKeyType.SkillA);
        UpdateGetKey(KeyCode.I, InputKeyType.SkillB);
        UpdateGetKey(KeyCode.O, InputKeyType.SkillC);
        UpdateGetKey(KeyCode.L, InputKeyType.SkillD);
    }

    /// <summary>
    /// Reads the raw axes as a normalised XZ direction; both axes at 1 give about (0.707, 0,
    /// 0.707). The first non-zero frame only claims the pad for the keyboard and leaves pad_dir
    /// zero, so movement starts one frame later. Releasing every axis zeroes pad_dir and frees the
    /// pad.
    /// </summary>
    void UpdateKeyboardForPad()
    {
        if (!(padInputType == InputType.None || padInputType == InputType.Keyboard)) return;

        Vector3 dir = new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical"));
        if (dir.x != 0 || dir.z != 0)
        {
            if (padInputType == InputType.None)
            {
                padInputType = InputType.Keyboard;
                pad_dir = Vector3.zero;
            }
            else
            {
                dir.Normalize();
                pad_dir = dir;
            }
        }
        else
        {
            if (padInputType == InputType.Keyboard)
            {
                pad_dir = Vector3.zero;
                padInputType = InputType.None;
            }
        }
    }

    Vector3 lastFramePadDir = Vector3.zero;
    Vector3 padDir = Vector3.zero;

    public Vector3 pad_dir = Vector3.zero;
    public Vector3 camera_rot = Vector3.zero;
    public float camera_dis = 10f;
    /// <summary>
    /// 点击角色，或者点击建筑
    /// </summary>
    public GameObject clickedItem;


    /// <summary>
    /// Turns the drag offset into a unit direction. Frame-to-frame changes with a squared length
    /// under 10 (about 3.2 pixels) count as zero. With no drag, it zeroes camera_rot and logs
    /// before returning.
    /// </summary>
    void UpdateScreenTouchForCameraRot()
    {
        if (cameraRot == Vector3.zero)
        {
            camera_rot = Vector3.zero;
            Debug.LogError("UpdateScreenTouchForCameraRot");
            return;
        }

        Vector3 rotDir = cameraRot - lastFrameCameraRot;
        if (rotDir.sqrMagnitude < 10f)
        {
            rotDir = Vector3.zero;
        }
        camera_rot = rotDir.normalized;
        lastFrameCameraRot = cameraRot;
    }

    /// <summary>
    /// Takes the pad from the keyboard and stores the direction as given, without normalising it.
    /// </summary>
    public void UpdateScreenTouchMove(Vector3 _dir)
    {
        padInputType = InputType.ScreenTouch;
        pad_dir = _dir;
    }

    public void UpdateScreenTouchMoveEnd()
    {
        padInputType = InputType.None;
        pad_dir = Vector3.zero;
    }

    public void UpdateScreenTouchRotato(Vector3 _dir)
    {

    }

    public void UpdateScreenTouchRotatoEnd()
    {

    }


    #region finger gesture

    int movePadFingerID = -1;
    int cameraRotFingerID = -1;
    Vector2 cameraRotStartPos = Vector2.zero;
    Vector3 cameraRot = Vector3.zero;
    Vector3 lastFrameCameraRot = Vector3.zero;
    /// <summary>
    /// The previous move's distance between the first recorded finger and the dragging finger;
    /// comparing with it picks the zoom direction.
    /// </summary>
    float LastFrameDistanceBetween2Finger = 0;
    List<FingerInfo> fingerInfos = new List<FingerInfo>();

    private struct FingerInfo
    {
        public int fingerIndex;
        public Vector2 fingerPos;

        public FingerInfo(int index, Vector2 pos)
        {
            fingerIndex = index;
            fingerPos = pos;
        }
    }

    void InitFingerGestures()
    {

    }


    /// <summary>
    /// Each finger not over UI becomes the camera finger, replacing any earlier ID. Each is added
    /// to fingerInfos, whose count decides rotation or zoom.
    /// </summary>
    void OnFingerDown(int fingerIndex, Vector2 fingerPos)
    {
        if (!IsPointerOverUIObject(Input.mousePosition))
        {
            isCameraRotTouch = true;
            cameraRotFingerID = fingerIndex;
            cameraRotStartPos = fingerPos;
            fingerInfos.Add(new FingerInfo(fingerIndex, fingerPos));
        }
    }

    /// <summary>
    /// For the pad finger, the direction is its offset from screen point (250, 250). For the camera
    /// finger with one finger recorded, the rotation is its offset from the start point. With more
    /// fingers, spreading lowers camera_dis at 5 per second and pinching raises it; at 0.02 s per
    /// frame that is 0.1.
    /// </summary>
    void OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        if (fingerIndex == movePadFingerID)
        {
            isPadTouch = false;
            padDir = fingerPos - new Vector2(250, 250);
        }
        else if (fingerIndex == cameraRotFingerID)
        {
            isCameraRotTouch = false;
            if (fingerInfos.Count == 1)
                cameraRot = fingerPos - cameraRotStartPos;
            else if (fingerInfos.Count > 1)
            {
                var dis = Vector2.Distance(fingerInfos[0].fingerPos, fingerPos);
                if (dis > LastFrameDistanceBetween2Finger)
                    // zoom in
                    camera_dis -= Time.deltaTime * 5;
                else if (dis < LastFrameDistanceBetween2Finger)
                    // zoom out
                    camera_dis += Time.deltaTime * 5;
                LastFrameDistanceBetween2Finger = dis;
            }
        }
    }

    /// <summary>
    /// Lifting the camera finger clears fingerInfos, which ends rotation and zoom even if another
    /// finger stays down.
    /// </summary>
    void OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
    {
        if (fingerIndex == movePadFingerID)
        {
            movePadFingerID = -1;
            padDir = Vector3.zero;
            padInputType = InputType.None;
            isPadTouch = false;
        }
        else if (fingerIndex == cameraRotFingerID)
        {
            cameraRotStartPos = Vector2.zero;
            cameraRot = Vector3.zero;
            isCameraRotTouch = false;
            fingerInfos.Clear();
        }
    }

    #endregion

    #region button
    public bool[] buttonDown = new bool[(int)InputKeyType.Max];
    public bool[] buttonUp = new bool[(int)InputKeyType.Max];
    public bool[] buttonPress = new bool[(int)InputKeyType.Max];

    public void UpdateGetKey(KeyCode key, InputKeyType keytype)
    {
        if (Input.GetKeyDown(key))
        {
            SetButtonDown((int)keytype, InputType.Keyboard);
        }
        if (Input.GetKeyUp(key))
        {
            SetButtonUp((int)keytype, InputType.Keyboard);
        }
    }


    /// <summary>
    /// Ignored while any source holds the button. For example, with J held, a touch press on
    /// AttackA does nothing.
    /// </summary>
    public void SetButtonDown(int id, InputType type)
    {
        if (id >= (int)InputKeyType.Max || id < 0)
            return;
        if (btnInputType[id] != InputType.None)
            return;

        btnInputType[id] = type;
        buttonDown[id] = true;
        buttonUp[id] = false;
        buttonPress[id] = true;
    }

    /// <summary>
    /// Only the source that pressed the button can release it, so a keyboard release of a
    /// touch-held button is ignored.
    /// </summary>
    public void SetButtonUp(int id, InputType type)
    {
        if (id >= (int)InputKeyType.Max || id < 0)
            return;

        if (btnInputType[id] != type)
            return;

        btnInputType[id] = InputType.None;
        buttonDown[id] = false;
        buttonUp[id] = true;
        buttonPress[id] = false;
    }

    public void ResetButtonUps()
    {
        for (int i = 0; i < (int)InputKeyType.Max; ++i)
        {
            buttonUp[i] = false;
        }
    }

    public void ResetButtonDowns()
    {
        for (int i = 0; i < (int)InputKeyType.Max; ++i)
        {
            buttonDown[i] = false;
        }
    }
    #endregion
}
