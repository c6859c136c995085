/*
 * Account entry panel. Awake fills the input with the saved "Account" preference and wires the
 * login button, and each click passes the typed text to the callback stored by Init.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Login
{
	public class AccountLoginWidget : Base.Widget<AccountLoginWidget>
	{
		private InputField _uinInputText = null;

		private Action<string> _onLoginReq;
		public override void Awake()
		{
			_uinInputText = UI.Base.Utils.FindComponent<InputField>(transform, "bg/InputField_user");

			string str = PlayerPrefs.GetString("Account");
			_uinInputText.text = str;

			var button = Base.Utils.FindComponent<Button>(transform, "bg/login");
			button.onClick.AddListener(OnLoginClick);
		}

		public void Init(Action<string> loginReq)
		{
			_onLoginReq = loginReq;
		}

		public void OnLoginClick()
		{
			// Init must run before the first click, because _onLoginReq stays null until then.
			_onLoginReq(_uinInputText.text);
		}
	}
}
