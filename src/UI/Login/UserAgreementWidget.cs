/*
 * User-agreement dialog shown during login. It fills the agreement and version texts and shows
 * FirstBG unless the "FirstLogin" pref equals 1. Closing it on a first launch replaces all layouts
 * with the Login widget. Every close sets the pref to 1 and destroys PrivacyWidget if present,
 * then destroys this dialog. Start dispatches SHOW_DOWNLOAD_PROGRESS.
 */
using Lannono.Base;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Login
{
    public class UserAgreementWidget : Widget<UserAgreementWidget>
    {
        private Button _affirm;
        public override void Awake()
        {
            _affirm = Utils.FindComponent<Button>(transform, "bg/Affirm");
            _affirm.onClick.AddListener(WidgetClose);
            transform.Find("FirstBG").gameObject.SetActive(PlayerPrefs.GetInt("FirstLogin") != 1);

            Utils.FindComponent<Text>(transform, "bg/ScrollView/Viewport/Content").text = DataMgr.Wrapper.Language.GetStr("ui_userAgreement");

            Utils.FindComponent<Text>(transform, "FirstBG/Version").text = DataMgr.Wrapper.Language.GetStr("ui_version");
            Utils.FindComponent<Text>(transform, "FirstBG/Advice").text = DataMgr.Wrapper.Language.GetStr("ui_advice");
            Utils.FindComponent<Text>(transform, "FirstBG/Certificate").text = DataMgr.Wrapper.Language.GetStr("ui_certificate");
            // "Version" reads as 0 when the pref was never set, since GetInt defaults to 0.
            Utils.FindComponent<Text>(transform, "FirstBG/Edition").text = string.Format(DataMgr.Wrapper.Language.GetStr("ui_edition"), PlayerPrefs.GetInt("Version"));
        }

        public override void Start()
        {
            base.Start();
            EvtDispatcher.Dispatch((uint)Notifies.SHOW_DOWNLOAD_PROGRESS, null);
        }

        private void WidgetClose()
        {
            // Traced by pref value: 0 (also the default when the pref is unset) opens Login and
            // then stores 1. A value such as 2 skips Login and stores 1. A value of 1 does
            // neither.
            if (PlayerPrefs.GetInt("FirstLogin") == 0)
            {
                WidgetMgr.ClearAllLayout();
                var widget = Widget<Login>.Create();
                widget.PushLayoutEX();
                EvtDispatcher.Dispatch((uint)Notifies.SHOW_APPLICATION_ID, null);
            } 
            if (PlayerPrefs.GetInt("FirstLogin") != 1)
            {
                PlayerPrefs.SetInt("FirstLogin", 1);
            }

            var privacy = Widget<PrivacyWidget>.GetWidget();
            if (privacy != null)
            {
                privacy.DestroyMyself();
            }
            DestroyMyself();
        }
    }
}
