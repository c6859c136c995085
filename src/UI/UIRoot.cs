/*
 * Creates the UI root prefab once, keeps it across scene loads, and caches its canvas layers, UI
 * camera and the flag and fly-text roots in static fields. Init must run before any other member,
 * since each of them dereferences those fields. Init also chooses the canvas scaler's match mode
 * from the screen's aspect ratio. The remaining methods show or hide the joystick and overhead
 * roots, return a canvas layer, and inset or restore the horizontal edges of the middle, bottom
 * and effect layers.
 */
using Lannono.Base;
using UnityEngine;
using Object = UnityEngine.Object;
using Lannono.UI;
using Lannono.UI.Base;
using UnityEngine.UI;

namespace Lannono.UI
{
    public static class UIRoot
    {
        /// <summary>
        /// Assigned only in Init, from the camera on the root's "UICamera" child.
        /// </summary>
        public static Camera UICamera { get; private set; }
        static Transform _topCanvas;
        static Transform _midCanvas;
        static Transform _bottomCanvas;
	    static Transform _effectCanvas;
        static Transform _joyStick;
        static PreDispatcher _preDispatcher;
        static Transform _unitFlagRoot;
        static Transform _mainRoleFlagRoot;
        static Transform _FlyTextRoot;

        public static void Init()
        {
            var uiRootObj = ResourceMgr.Instantiate("Prefabs/UI/Common/UIRoot");
            // Kept alive across scene loads, so Init should run only once.
            Object.DontDestroyOnLoad(uiRootObj);
            var root = uiRootObj.transform;
            Helper.AddUIRoot(root);
            _topCanvas = root.Find("Canvas/Top");
            _midCanvas = root.Find("Canvas/Middle");
            _bottomCanvas = root.Find("Canvas/Bottom");
            _effectCanvas = root.Find("Canvas/Effect");
            _joyStick = root.Find("Canvas/JoystickZone");
            UICamera = root.Find("UICamera").gameObject.GetComponent<Camera>();
            _unitFlagRoot = root.Find("UICamera/UnitFlagRoot");
            _mainRoleFlagRoot = root.Find("UICamera/MainRoleFlagRoot");
            _FlyTextRoot = root.Find("UICamera/FlyTextRoot");
            _preDispatcher = new PreDispatcher();
            var scaler = Utils.FindComponent<CanvasScaler>(root, "Canvas");
            // Width divided by height: 1920x1080 gives about 1.778, below the threshold, so the
            // scaler matches width (0); 2340x1080 gives about 2.17 and matches height (1).
            if (Screen.width / (float)Screen.height < 1.7786666f)
            {
                scaler.matchWidthOrHeight = 0;
            }
            else
            {
                scaler.matchWidthOrHeight = 1;
            }
        }

        /// <summary>
        /// The default argument hides the joystick; pass false to show it again.
        /// </summary>
        public static void CloseJoystick(bool close = true)
        {
            _joyStick.gameObject.SetActive(!close);
        }

        /// <summary>
        /// Hides or shows unit flags, main-role flags and fly text together.
        /// </summary>
        public static void HidRoleFlag(bool hid = true)
        {
            _unitFlagRoot.gameObject.SetActive(!hid);
            _mainRoleFlagRoot.gameObject.SetActive(!hid);
            _FlyTextRoot.gameObject.SetActive(!hid);
        }

        public static Transform GetCanvas(CanvasLevel level = CanvasLevel.Middle)
        {
            // A level not listed in the switch falls back to the middle canvas.
            var canvas = _midCanvas;
            switch (level)
            {
                case CanvasLevel.Top:
                    canvas = _topCanvas;
                    break;
                case CanvasLevel.Middle:
                    canvas = _midCanvas;
                    break;
                case CanvasLevel.Bottom:
                    canvas = _bottomCanvas;
                    break;
                case CanvasLevel.Effect:
                    canvas = _effectCanvas;
                    break;
            }
            return canvas;
        }

        /// <summary>
        /// The top canvas is left out, so it keeps its full width.
        /// </summary>
        public static void CutUISize()
        {
            Cut(_midCanvas as RectTransform);
            Cut(_bottomCanvas as RectTransform);
            Cut(_effectCanvas as RectTransform);
        }

        public static void ResetUISize()
        {
            Reset(_midCanvas as RectTransform);
            Reset(_bottomCanvas as RectTransform);
            Reset(_effectCanvas as RectTransform);
        }

        /// <summary>
        /// Anchors stretch to the whole parent; offsetMin.x = ReserveSize moves the left edge in
        /// and offsetMax.x = -ReserveSize moves the right edge in, with no vertical inset.
        /// </summary>
        static void Cut(RectTransform rectTf)
        {
            rectTf.anchorMax = Vector3.one;
            rectTf.anchorMin = Vector3.zero;
            rectTf.offsetMin = new Vector2(Utils.ReserveSize, 0);
            rectTf.offsetMax= new Vector2(-Utils.ReserveSize, 0);
        }

        /// <summary>
        /// Undoes Cut by restoring a full stretch with zero offsets.
        /// </summary>
        static void Reset(RectTransform rectTf)
        {
            rectTf.anchorMax = Vector3.one;
            rectTf.anchorMin = Vector3.zero;
            rectTf.offsetMin = Vector3.zero;
            rectTf.offsetMax = Vector3.zero;
        }
    }
}
