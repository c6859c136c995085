/*
 * Dialog that introduces a playing. Awake adds the playing dialog prefab under this widget and
 * hides the countdown, and SetPlayingDialog loads and shows the playing's dialog. Choosing the
 * playing option sends a ready request and closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Lannono.UI.Base;
using Lannono.UI.Story;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using Lannono.View;
using Lannono.Proto.Com;
using Lannono.Proto.CS;

namespace Lannono.UI.Playing.Instance
{
    public class PlayingDialgoWidget : DialogWidget<PlayingDialgoWidget>
    {
        private Transform _playings;
		private int _playingID;

        public override void Awake()
        {
            base.Awake();
            GameObject go = Lannono.Base.ResourceMgr.Instantiate("Prefabs/UI/Playing/Instance/PlayingDialogWidget");
            Utils.SetParent(transform, go.transform);
            _playings = go.transform.Find("Playings");
            transform.Find("dialoginfo/countdown").gameObject.SetActive(false);
        }

		public void SetPlayingDialog(int playingID)
		{
			_playingID = playingID;
			PlayingData playingdata = PlayingHash.GetUnit (_playingID);
			// The dialog comes from the playing's dialog_id, so _playingID must name a playing
			// known to PlayingHash.
			_curDialog = DialogHash.GetUnit (playingdata.dialog_id);
			ShowDialog ();
		}

        /// <summary>
        /// Left empty, so the base end-of-dialog behaviour does not run for this dialog.
        /// </summary>
        protected override void EndDialog()
        {
        }

        protected override GameObject InitButton(DialogOptionsData dialogOption)
        {
			return base.InitButton (dialogOption);
        }

		protected override void OnButtonClick (int buttonValue)
		{
			// Other button values skip this branch, and base.OnButtonClick runs for every value,
			// after the ready request and Close.
			if (buttonValue == (int)Logic.EvtType.DialogPlaying)
			{
				Helper.MainRole.Playing.ReadyReq(_playingID);
                Close();
			}
			
			base.OnButtonClick (buttonValue);
		}
    }
}
