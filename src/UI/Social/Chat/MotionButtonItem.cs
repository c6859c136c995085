/*
 * Acts as one emote cell in the motion panel. Init loads the icon for a MotionButtonData id and
 * hooks the click. OnDoMotion sends SPACE_MOTION_RLY with the main role's id and the motion id. It
 * also dispatches MotionPlay locally, then closes the open panel by finding it under ButtonWidget
 * by its clone name.
 */
using UnityEngine;
using UnityEngine.UI;
using Lannono.Base;
using Lannono.UI.Base;
using DG.Tweening;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using Lannono.Proto.CS;
using ButtonWidget = Lannono.UI.Scene.ButtonWidget;

namespace Lannono.UI.Social.Chat
{
    public class MotionButtonItem:HotFixBase
    {
        private Button _motion;
        private Image _image;
        private int _id;

        public override void Awake()
        {
            _motion = transform.GetComponent<Button>();
            _image = Utils.FindComponent<Image>(transform,"image");
        }

        public void Init(int id)
        {
            _id = id;
            var motionData = Lannono.DataMgr.Wrapper.MotionButtonData.GetUnit(id);
            _image.sprite = ResourceMgr.LoadSprite("Social/Face/" + motionData.icon);
            // Sizes the image to its sprite, so icons keep their own proportions.
            _image.SetNativeSize();
            // The listener is added only here, so padding cells, which are never initialized, do
            // not react to clicks.
            _motion.onClick.AddListener(OnDoMotion);
        }

        private void OnDoMotion()
        {
            var rly = new SpaceMotionRly();
            rly.id = global::Helper.MainRole.Id;
            rly.motion_id = (uint)_id;
            global::Helper.Channel.Send((int)MID.SPACE_MOTION_RLY, rly);
            EvtDispatcher.Dispatch((int)ev.GameEvent.MotionPlay, rly.motion_id, global::Helper.MainRole.Id);

            var motionButton = Widget<ButtonWidget>.GetWidget().transform.Find("MotionButtonWidget(Clone)");
            if (motionButton != null)
            {
                Destroy(motionButton.gameObject);

            }
        }
    }
}
