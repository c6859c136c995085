// 引导管理器
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Scene;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Story
{
    /// <summary>
    /// Full-screen tutorial overlay: a dimmed mask with a highlighted hollow over a target control,
    /// an arrow tip, an optional effect and a GuideDialogWidget caption. ShowGuide sets up one
    /// step, and Update waits for the player to select the named target. It then steps through
    /// nextid until nextid is 0 and closes.
    /// </summary>
    public class GuideWidget : CustomUI
    {
        public override void Awake()
        {
            // Every layout is cleared and a fresh MainWidget is pushed before the overlay builds
            // itself.
            WidgetMgr.ClearAllLayout();

            Widget<MainWidget>.Create("").PushLayoutEX();
            _mask = Utils.RectTransform(transform.Find("mask"));
            _mask.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Screen.height * 2);
            _mask.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Screen.width * 2);
            _hollowOut = Utils.RectTransform(transform.Find("hw/hollowout"));
            _hollowImage = _hollowOut.gameObject.GetComponent<Image>();
            _GuideTips = transform.Find("GuideTips");
            _dialogWidget = Widget<GuideDialogWidget>.Create("");
            Utils.SetParent(transform, _dialogWidget.transform);
            _hom = _mask.gameObject.AddComponent<HollowOutMask>();
            _hom.color = new Color(0.1f, 0.1f, 0.1f, 0.4f);
            var btn = Utils.FindComponent<Button>(transform, "skip");
            // The skip button, PopGuide events and the main role's death all end the guide through
            // Close.
            btn.onClick.AddListener(() => Close());
			EvtDispatcher.Register((int)EvtType.PopGuide, OnEvtClose);
            EvtDispatcher.Register((int)EvtType.ActorDie, OnEvtClose, Helper.MainRole.Id);
            WidgetHotFixMgr.Instance.AddToUpdate(this);

            // Derives the UI size from the 1334x750 design size. A 2340x1080 screen has ratio 2.17
            // > 1.78, so height stays 750 and width becomes 2340*750/1080 = 1625. A 1024x768
            // screen keeps width 1334 and gets height 768*1334/1024 = 1000, since integer division
            // drops the .5. Equal ratios take the second branch.
            _developWHRate = _developWidth / _developHeight;
            float x = Screen.width;
            float y = Screen.height;
            _curWHRate = x / y;
            if (_developWHRate < _curWHRate) //横屏
            {
                _uiWide = Screen.width * 750 / Screen.height;
                _uiHeight = 750; 
            }
            else //竖屏
            {
                _uiHeight = Screen.height * 1334 / Screen.width;
                _uiWide = 1334;
            }
        }

		private void OnEvtClose(object obj)
		{
		    Close();
		}

        public override void OnDestroy()
        {
			EvtDispatcher.Remove((int)EvtType.PopGuide, OnEvtClose);
            EvtDispatcher.Remove((int)EvtType.ActorDie, OnEvtClose, Helper.MainRole.Id);
        }

        public override void Start()
        {
            Utils.SetParent(UIRoot.GetCanvas(CanvasLevel.Top), transform);
            Utils.RectTransform(transform).anchorMax = Vector3.one;
            Utils.RectTransform(transform).anchorMin = Vector3.zero;
            Utils.RectTransform(transform).offsetMin = Vector3.zero;
            Utils.RectTransform(transform).offsetMax = Vector3.zero;
        }

        protected void SetHollow(float x, float y, float wide, float height)
        {
            // The effect is moved under the hollow and offset by half the hollow's size, so it
            // follows the hollow wherever it is placed.
            SetRectTransform(_hollowOut, new Vector2(x, y), wide, height);
            if (_curFX != null)
            {
                Utils.SetParent(_hollowOut, _curFX.transform);
                _curFX.transform.localPosition = new Vector2(wide * 0.5f, height * 0.5f);
            }
        }
        private string _fxPath = "Prefabs/FX/UI/";

        public override void Update()
        {
            _timer += Time.deltaTime;
            // Pulses the hollow alpha between 0.125 and 1.0: sin gives -1..1, adding 1 gives 0..2,
            // times 0.4375 gives 0..0.875, plus 0.125. With _fade 2, one pulse lasts pi seconds.
            _colorA = (Mathf.Sin(Time.time * _fade) + 1) * 0.4375f + 0.125f;
            Color c = new Color(1, 1, 1, _colorA);
            _hollowImage.color = c;
            // Input is ignored until _delay seconds have passed since the step began; _delay
            // starts at 0, so the first guide reacts at once.
            if (_timer > _delay)
            {
                // IsPointerOverUIObject is evaluated, and so forwards the click to the target,
                // only when the tip is showing and the mouse button went down this frame.
                if (_showTip && Input.GetMouseButtonDown(0) && IsPointerOverUIObject())  //点击了触发点，显示下一步或关闭
                {
                    if (_curGuide.nextid == 0)
                    {
                        Close();
                    }
                    else
                    {
                        // Advancing does not show the next step yet: it hides the tip, collapses
                        // the hollow to zero size and keeps the mask on. The step appears through
                        // the _showNext branch once the new step's delay has elapsed.
                        _curGuide = Wrapper.GuideHash.GetUnit(_curGuide.nextid, true);
                        _timer = 0f;
                        ShowMask(true);

                        SetHollow(0, 0, 0, 0);

                        _delay = _curGuide.delay;
                        _showNext = true;
                        _GuideTips.gameObject.SetActive(false);
                    }
                }
                else if (_showNext)
                {
                    _showNext = false;
                    ShowGuide(_curGuide);
                }
            }
        }

        protected virtual void ShowMask(bool show)
        {
            // Hiding also sets the mask colour alpha to 0; showing uses alpha 0.6, replacing the
            // 0.4 set in Awake.
            float a = 0;
            if (show)
            {
                a = 0.6f;
            }
            _mask.gameObject.SetActive(show);
            _hom.color = new Color(0.1f, 0.1f, 0.1f, a);
        }

        public override void Close()
        {
            // The dialog widget is destroyed first; its OnDestroy re-enables the joystick and pops
            // its layout.
            WidgetHotFixMgr.Instance.Destroy(_dialogWidget.gameObject);
            WidgetHotFixMgr.Instance.Destroy(gameObject);
        }

        /// <summary>
        /// Counts Input.mousePosition as inside when it lies within the box that starts at the
        /// hollow's local position and extends by its width and height; edges count as inside.
        /// </summary>
        public bool ClickInHollow()
        {
            Vector2 mousePos = Input.mousePosition;
            if (mousePos.x < _hollowOut.localPosition.x || mousePos.x > _hollowOut.localPosition.x + _hollowOut.rect.width || mousePos.y < _hollowOut.localPosition.y || mousePos.y > _hollowOut.localPosition.y + _hollowOut.rect.height)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        private HollowOutMask _hom;

        public virtual void ShowGuide(GuideData guide)
		{
            _curGuide = guide;
            // _showTip stays false until ShowGuideTip runs, which keeps the hollow and tip hidden
            // and blocks click handling in Update.
            _showTip = false;

            // Optional steps re-enable the joystick, hide the skip button, skip the dark mask and
            // show the tip straight away; other steps get their tip from SetGuideDialogWidget.
            if (guide.optional)
            {
                UIRoot.CloseJoystick(false);
                Utils.FindComponent<Button>(transform, "skip").gameObject.SetActive(false);

            }

            // Each step replaces the previous effect; a step whose fx is empty keeps none.
            if (_curFX != null)
            {
                GameObject.Destroy(_curFX);
                _curFX = null;
            }
            if (_curGuide.fx != string.Empty)
            {
                _curFX = ResourceMgr.Instantiate(_fxPath + _curGuide.fx);
            }
            ShowMask(!guide.optional);
            _hollowOut.gameObject.SetActive(_showTip);
            _GuideTips.gameObject.SetActive(_showTip);
            SetHollow(_curGuide.x, _curGuide.y, _curGuide.width, _curGuide.height);

            if (guide.optional)
            {
                ShowGuideTip();
            }

            SetGuideDialogWidget();
        }

        private void SetDialogPos()
        {

        }

        private void SetGuideDialogWidget()
        {
            // With a dialog, ShowGuideTip is passed as its end callback, so the tip appears once
            // the dialog reaches its last line; the caption box gets the same layout mapping as
            // the hollow and half alpha. Without a dialog, the caption box is hidden and the tip
            // shows at once.
            if (_curGuide.dialog_id != 0)
            {
                _dialogWidget.SetDialog(_curGuide.dialog_id, ShowGuideTip);
                var trans = _dialogWidget.GetDialogTransform();
                SetRectTransform(trans, new Vector2(_curGuide.dialog_pos_x, _curGuide.dialog_pos_y), _curGuide.dialog_width, _curGuide.dialog_height);
                trans.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            } else
            {
                _dialogWidget.GetDialogTransform().gameObject.SetActive(false);
                ShowGuideTip();
            }
        }

        /// <summary>
        /// Maps a design-space position into the current UI space. For main-widget targets, x below
        /// 5% of _uiWide shifts right by Utils.ReserveSize, while x past the middle keeps its
        /// distance from the right edge: at width 1625, x 1234 becomes 1625-100-ReserveSize. GP_Up
        /// targets keep their distance from the top. Other targets shift by half the extra width or
        /// height, e.g. +145.5 in x at width 1625.
        /// </summary>
        private void SetRectTransform(RectTransform rt, Vector2 pos, float width, float height)
        {
            if (_curGuide.isMainWidget)
            {
                if (pos.x < _uiWide * 0.05f) 
                {
                    pos.x = pos.x + Utils.ReserveSize;
                } else if (pos.x > _uiWide * 0.5f)
                {
                    float toRight = _developWidth - pos.x;
                    pos.x = _uiWide - toRight - Utils.ReserveSize;
                }

                GuidePos guidePos = (GuidePos)_curGuide.pos;
                switch (guidePos)
                {
                    case GuidePos.GP_Up:
                        float toDown = _developHeight - pos.y;
                        pos.y = _uiHeight - toDown;
                        break;
                }
            } else
            {
                if (_developWHRate < _curWHRate) //左右拉伸.左右偏移1/2，上下固定
                {
                    pos.x += (_uiWide - _developWidth) * 0.5f;
                }
                else //上下拉伸.上下偏移1/2，左右固定
                {
                    pos.y += (_uiHeight - _developHeight) * 0.5f;
                }
            }

            rt.anchoredPosition = pos;
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }

        private void ShowGuideTip()
        {
            _showTip = true;
            _GuideTips.gameObject.SetActive(_showTip);
            SetGuideTips();
            _hom.SetTarget(_hollowOut);
            _hollowOut.gameObject.SetActive(_showTip);
        }

        private void SetGuideTips()
        {
            // The tip is moved under the hollow's parent, anchored bottom-left with a centred
            // pivot and unit scale, so tips_dir can place it in the hollow's coordinates.
            Utils.SetParent(_hollowOut.parent, _GuideTips);
            Utils.RectTransform(_GuideTips).anchorMax = Vector2.zero;
            Utils.RectTransform(_GuideTips).anchorMin = Vector2.zero;
            Utils.RectTransform(_GuideTips).pivot = Vector2.one * .5f;
            _GuideTips.localScale = Vector3.one;
            // tips_dir is compared with GuideTipsDir values Up 0, Right 1, Down 2 and Left 3; any
            // other value keeps the previous rotation and position.
            switch (_curGuide.tips_dir)
            {
                case (int)GuideTipsDir.Down:
                    _GuideTips.localRotation = Quaternion.AngleAxis(90, Vector3.forward);
                    _GuideTips.localPosition = new Vector2(_hollowOut.localPosition.x + _hollowOut.rect.width * .5f, _hollowOut.localPosition.y + _hollowOut.rect.height * .5f);
                    break;
                case (int)GuideTipsDir.Left:
                    _GuideTips.localRotation = Quaternion.identity;
                    _GuideTips.localPosition = new Vector2(_hollowOut.localPosition.x + _hollowOut.rect.width * .5f, _hollowOut.localPosition.y + _hollowOut.rect.height * .5f);
                    break;
                case (int)GuideTipsDir.Up:
                    _GuideTips.localRotation = Quaternion.AngleAxis(270, Vector3.forward);
                    // Up rotates 270 degrees and sits half the tip's width below the hollow's
                    // origin instead of at its centre height.
                    _GuideTips.localPosition = new Vector2(_hollowOut.localPosition.x + _hollowOut.rect.width * .5f, _hollowOut.localPosition.y - Utils.RectTransform(_GuideTips).rect.width * .5f);
                    break;
                case (int)GuideTipsDir.Right:
                    // Right reuses the left arrow mirrored with a negative x scale. The scale is
                    // reset before each guide, so a later guide does not keep the mirror.
                    _GuideTips.localRotation = Quaternion.identity;
                    _GuideTips.localScale = new Vector3(-1, 1, 1);
                    _GuideTips.localPosition = new Vector2(_hollowOut.localPosition.x + _hollowOut.rect.width * .5f, _hollowOut.localPosition.y + _hollowOut.rect.height * .5f);
                    break;
                default:
                    break;
            }
        }

        private bool IsPointerOverUIObject()
        {
            // Checks the EventSystem's selected object, not a raycast, and it counts only if its
            // name equals the guide's name. A match also fires the object's Toggle (with true) and
            // Button handlers, then returns true even if it has neither.
            GameObject obj = EventSystem.current.currentSelectedGameObject;
            if (obj != null && obj.name == _curGuide.name)
            {
                var toggle = obj.GetComponent<Toggle>();
                if (toggle != null)
                {
                    toggle.onValueChanged.Invoke(true);
                }
                var button = obj.GetComponent<Button>();
                if (button != null)
                {
                    button.onClick.Invoke();
                }
                return true;
            }
            return false;
        }

        protected RectTransform _mask;
        protected RectTransform _hollowOut;
        protected GuideData _curGuide;
        protected Transform _GuideTips;

        private GuideDialogWidget _dialogWidget;
        private Image _hollowImage;
        private Transform _hw;
        private GameObject _curFX;
        private bool _showTip;
        private bool _showNext;
        private float _timer = 0f;
        private float _delay;
        private float _colorA = 0f;
        private float _fade = 2f;
        private float _developHeight = 750;
        private float _developWidth = 1334;

        private enum GuideTipsDir
        {
            Up,
            Right,
            Down,
            Left,
        }

        private enum GuidePos
        {
            GP_Down,
            GP_Up,
            GP_Middle,
        }

        private float _developWHRate;
        private float _curWHRate;
        private float _uiWide;
        private float _uiHeight;
    }
}
