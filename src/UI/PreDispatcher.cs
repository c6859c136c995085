using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.CS;
using Lannono.UI.Common;
using UnityEngine.EventSystems;

namespace Lannono.UI
{
    public class PreDispatcher
    {
        private WaitWidgetHandle _waitHandle;
        public PreDispatcher()
        {
            EvtDispatcher.Register((int)UIEventType.UI_ErrorTips, ShowError);
            EvtDispatcher.Register((int)UIEventType.UI_ErrorTips_Str, ShowErrorTips);
            _waitHandle = new WaitWidgetHandle();
        }

        /// <summary>
        /// The finalizer unregisters on garbage collection, which the registrations themselves may
        /// prevent. Until then both handlers stay live.
        /// </summary>
        ~PreDispatcher()
        {
            EvtDispatcher.Remove((int)UIEventType.UI_ErrorTips, ShowError);
            EvtDispatcher.Remove((int)UIEventType.UI_ErrorTips_Str, ShowErrorTips);
        }


        private void ShowErrorTips(object obj)
        {
            // The payload is a language key. If it is not a string, the key passed in is null.
            PromptBoxMgr.Open(Language.GetStr(obj as string), 1);
        }

        private void ShowError(object obj)
        {
            // The payload must be a boxed ErrorCode, and its enum member name is used as the
            // language key.
            PromptBoxMgr.Open(Language.GetStr(((ErrorCode)obj).ToString()), 1);
        }

        // The codes whose handlers prompt them in their own words (RoleQuests, Playing, ChatMgr).
        private static readonly ErrorCode[] HandlerPrompted =
            { ErrorCode.Ban, ErrorCode.OpenBox_Id_Invalid, ErrorCode.OpenBox_HaveGot, ErrorCode.PRIORITY_NOT_REACHED, ErrorCode.PLAYING_TEAM_NOT_READY };

        /// <summary>
        /// Runs for every received message before its handlers: an answer carrying an ErrorCode
        /// shows that error's prompt, unless its handler prompts it. Other status codes are left to the handlers.
        /// </summary>
        public static void OnPreDispatch(Herm.MsgBody mb, int extId)
        {
            if (mb.err_code != 0 && System.Enum.IsDefined(typeof(ErrorCode), mb.err_code) &&
                System.Array.IndexOf(HandlerPrompted, (ErrorCode)mb.err_code) < 0)
            {
                EvtDispatcher.Dispatch((int)UIEventType.UI_ErrorTips, (ErrorCode)mb.err_code);
            }
        }

        /// <summary>
        /// Raised true when a request starts waiting for its answer and false when no answer is
        /// awaited any more; WaitWidgetHandle shows and hides the waiting widget.
        /// </summary>
        public static void WaitCMD(bool wait)
        {
            EvtDispatcher.Dispatch(wait ? (int)Logic.EvtType.CreateWaitingWidget : (int)Logic.EvtType.WaitCMDBack);
        }

    }
}
