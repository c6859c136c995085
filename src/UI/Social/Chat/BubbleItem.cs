/*
 * Shows a chat message as a speech bubble that tracks a scene entity's head on screen and hides
 * itself when a countdown runs out. Awake attaches a TextPic to the text node, hides the bubble
 * image and enrolls the widget with WidgetHotFixMgr for per-frame Update and FixedUpdate calls.
 * Init finds the sender's head mount, sizes the text and background to the message and restarts
 * the countdown. FixedUpdate then counts down, projects the mount from the main camera into the UI
 * camera's space and moves the widget only when that point changes. Update gives the root the
 * text's height while the root's height is zero.
 */
using UnityEngine;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine.UI;
using Lannono.Proto.FM;
using Lannono.Logic;
using Lannono.Logic.Social;
using Lannono.View.Fight;


namespace Lannono.UI.Social.Chat
{
    public class BubbleItem : CustomUI
    {
        TextPic _textPic;
        Image _imgBubble ;
        float _showTime;
        Transform _mount;
        Vector3 _perPos;

        /// <summary>
        /// Text narrower than _textWidth is fitted to its own width; wider text wraps at 250 inside
        /// a fixed 270-wide background. The two Add values pad the background around the text.
        /// </summary>
        float _imageX = 270f;
        float _textWidth = 250f;
        float _imageWidthAdd = 20f;
        float _imageHeightAdd = 40f;
        public override void Awake()
        {
            _textPic = Utils.FindComponent<Transform>(transform, "bubble/Text").gameObject.AddComponent<TextPic>();
            _textPic.InitTextPic(Color.white, 20, VerticalWrapMode.Truncate, "Prefabs/UI/Font/ScrollFont");
            _imgBubble = Utils.FindComponent<Image>(transform, "bubble");
            _imgBubble.gameObject.SetActive(false);
            // Lifetime of a bubble in seconds; Init resets it for every new message.
            _showTime = 10f;
            _perPos = Vector3.zero;
            // Without these registrations Update and FixedUpdate are never driven, so the bubble
            // would neither follow the head nor expire.
            WidgetHotFixMgr.Instance.AddToUpdate(this);
            WidgetHotFixMgr.Instance.AddToFixedUpdate(this);
        }
        public void Init(ChatInfoItem CII)
        {
            // A Sender of zero stands for the local player, so the main role's id is looked up
            // instead. If no entity is found, Init returns and the bubble keeps its old state.
            Entity entity = CII.Sender == 0ul ? Lannono.Base.SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.GetEntity(Helper.MainRole.Id) : Lannono.Base.SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.GetEntity(CII.Sender);
            if (entity == null)
            {
                return;
            }
            UnitMount um = UnitMount.Head;
            _mount = entity.ModelTf.Find(um.ToString());
            _textPic.text = CII.Msg;
            // Example: a preferred width of 180 gives text 180 wide and a background of 200 by
            // preferredHeight+40. A preferred width of 400 gives text 250 wide and a background
            // 270 wide.
            if(_textPic.preferredWidth < _textWidth)
            {
                _textPic.rectTransform.sizeDelta = new Vector2(_textPic.preferredWidth, _textPic.rectTransform.sizeDelta.y);
                _imgBubble.rectTransform.sizeDelta = new Vector2(_textPic.preferredWidth + _imageWidthAdd, _textPic.preferredHeight + _imageHeightAdd);
            }
            else
            {
                _textPic.rectTransform.sizeDelta = new Vector2(_textWidth, _textPic.rectTransform.sizeDelta.y);
                _imgBubble.rectTransform.sizeDelta = new Vector2(_imageX, _textPic.preferredHeight + _imageHeightAdd);
            }
            _showTime = 10f;
            _imgBubble.gameObject.SetActive(true);
            this.gameObject.SetActive(true);
            // Clearing the cached position makes the FixedUpdate call just below place the widget
            // now, not one step later.
            _perPos = Vector3.zero;
            FixedUpdate();
        }
        public override void Update()
        {
            // While the root has no height, copy the text's height so the root takes up space.
            if (this.gameObject != null && Utils.RectTransform(transform).sizeDelta.y == 0)
            {
                Utils.RectTransform(transform).sizeDelta = new Vector2(Utils.RectTransform(transform).sizeDelta.x, _textPic.rectTransform.sizeDelta.y);
            }
        }
        public override void FixedUpdate()
        {
            if (this.gameObject != null)
            {
                // Every call spends time from the countdown, including the direct call from Init.
                _showTime -= Time.deltaTime;
                if (_showTime <= 0f)
                {
                    this.gameObject.SetActive(false);
                    return;
                }
                if (_mount == null)
                {
                    return;
                }
                Vector3 pos = Camera.main.WorldToScreenPoint(_mount.position);
                // A negative z means the head is behind the main camera, so the bubble is hidden
                // instead of drawn at a mirrored point.
                if (pos.z < 0f)
                {
                    this.gameObject.SetActive(false);
                    return;
                }
                // Reactivates a bubble hidden by the behind-camera check once the head is in front
                // again.
                if (!this.gameObject.activeSelf)
                {
                    this.gameObject.SetActive(true);
                }
                // Z is cleared before the UI camera conversion, and local z is forced to 0
                // afterwards so the widget stays in its canvas plane.
                pos.z = 0f;
                Vector3 pos1 = Lannono.Base.SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.UICamera.ScreenToWorldPoint(pos);
                // The transform is written only when the projected point moved.
                if (pos1 != _perPos)
                {
                    transform.position = pos1;
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0f);
                    _perPos = pos1;
                }
            }
        }
    }
}
