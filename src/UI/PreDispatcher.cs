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

        /// <summary>
        /// Runs for every received message before its handlers: an answer carrying an ErrorCode
        /// shows that error's prompt. Other status codes are left to the handlers.
        /// </summary>
        public static void OnPreDispatch(Herm.MsgBody mb, int extId)
        {
            if (mb.err_code != 0 && System.Enum.IsDefined(typeof(ErrorCode), mb.err_code))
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
