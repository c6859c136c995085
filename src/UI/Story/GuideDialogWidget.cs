/*
 * Turns the dialog panel into a guide caption: the close zone, countdown and background mask are
 * hidden, lines advance through a Next button, and a caller-supplied callback runs when the last
 * line is reached. GuideWidget positions the panel through GetDialogTransform.
 */
using Lannono.DataMgr;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Story
{
    public class GuideDialogWidget : DialogWidget<GuideDialogWidget>
    {
        public override void Awake()
        {
            base.Awake();
            transform.Find("dialoginfo/countdown").gameObject.SetActive(false);
            _closeZone.gameObject.SetActive(false);
            transform.Find("bgMask").gameObject.SetActive(false);
            _next = Utils.FindComponent<Button>(transform, "dialoginfo/next");
            _dialogTransform = transform.Find("dialoginfo") as RectTransform;
        }



        public RectTransform GetDialogTransform()
        {
            return _dialogTransform;
        }

        /// <summary>
        /// Clears the name and any previous Next listeners before showing the first line, so a
        /// reused panel does not keep an old chain.
        /// </summary>
        public void SetDialog(int dialogID, UnityAction callback)
        {
            _next.gameObject.SetActive(true);
            _next.onClick.RemoveAllListeners();
            _name.text = "";
            _curDialog = Wrapper.DialogHash.GetUnit(dialogID, true);
            _endDialog = callback;
            ShowDialog();
        }

        protected override void ShowDialog()
        {
            _desc.text = _curDialog.content;
            _next.onClick.RemoveAllListeners();

            if (_curDialog.speaker == 0)
            {
                var mainRoleId = Helper.MainRole.Id;
            }

            // Each click shows the already-advanced line and re-registers itself. When next_id is
            // 0, the Next button hides and the callback runs at once, while the last line is still
            // displayed, so a one-line dialog fires it immediately.
            if (_curDialog.next_id != 0)
            {
                _curDialog = Wrapper.DialogHash.GetUnit(_curDialog.next_id, true);
                _next.onClick.AddListener(ShowDialog);
            }
            else
            {
                _next.gameObject.SetActive(false);
                _endDialog();
            }
        }

        /// <summary>
        /// Left places name and text at x 100, right at x -200; y stays at -10 for the name and -48
        /// for the text.
        /// </summary>
        public void ShowModelPos(bool left = true)
        {
            if (left)
            {
                transform.Find("dialoginfo/name").localPosition = new Vector3(100, -10, 0);
                transform.Find("dialoginfo/desc").localPosition = new Vector3(100, -48, 0);
            }
            else
            {
                transform.Find("dialoginfo/name").localPosition = new Vector3(-200, -10, 0);
                transform.Find("dialoginfo/desc").localPosition = new Vector3(-200, -48, 0);
            }
        }

		public override void OnDestroy()
		{
			base.OnDestroy();
            // Closing from OnDestroy re-enables the joystick and pops this layout when GuideWidget
            // destroys the panel.
            Close();
		}

		protected override void Close()
		{
			UIRoot.CloseJoystick(false);
			PopLayoutMyself();
		}

		private Button _next;
        private RectTransform _dialogTransform;
    }
}
