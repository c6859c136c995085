/*
 * Privacy text panel whose Affirm button closes both this panel and any open user agreement panel.
 */
using UnityEngine;
using Lannono.UI.Base;

namespace Lannono.UI.Login
{
	public class PrivacyWidget : Widget<PrivacyWidget>
	{
        public override void Awake()
        {
			Utils.FindComponent<UnityEngine.UI.Text>(transform,"bg/ScrollView/Viewport/Content").text=Hades.DataMgr.Wrapper.Language.GetStr("ui_privacy");
			Utils.FindComponent<UnityEngine.UI.Button>(transform,"bg/Affirm").onClick.AddListener(CloseWidget);
        }

        private void CloseWidget()
		{
			// Dismisses the agreement panel too, so the two are closed together.
			Widget<UserAgreementWidget>.GetWidget()?.DestroyMyself();
			DestroyMyself();
		}
	}
}
