/*
 * Tabbed account dialog with one titled tab. When the base class asks for the first tab's widgets,
 * it builds an AccountLoginWidget and passes on the login callback stored by Init. Closing
 * destroys the dialog, and OnDestroy also tears down the login panel.
 */
using System;
using System.Collections.Generic;
using Lannono.View;
using Lannono.Base;
using Lannono.UI.Base;
using UnityEngine.UI;

namespace Lannono.UI.Login
{
	public class AccountWidget : Base.TabWidget<AccountWidget>
	{
		private Action<string> _onLoginReq;
		public override void Awake()
		{
			var button = Utils.FindComponent<Button>(transform, "bg/close");
			button.onClick.AddListener(DestroyMyself);
		}

		public void Init(Action<string> loginReq)
		{
			_onLoginReq = loginReq;
		}
		protected override void OnGetTitles(List<string> titles)
		{
			titles.Add("已有账号");
			
		}

		protected override string GetItemPath()
		{
			return "Prefabs/UI/Login/AccountTab";
		}

		protected override void OnTabWidgets(TabIdx tabIdx, List<MonoBehaviourEx> widgets)
		{
			switch (tabIdx)
			{
				case TabIdx.First:
				{
					AccountLoginWidget logIn = Base.Widget<AccountLoginWidget>.Create("");
					logIn.Init(_onLoginReq);
					widgets.Add(logIn);
					break;
				}
				// The second and third tabs add no widgets.
				case TabIdx.Second:
				case TabIdx.Third:
				{
					break;
				}
			}
		}

		public override void OnDestroy()
		{
			base.OnDestroy();

			// The panel is found through its own static lookup rather than a stored reference, so
			// whichever AccountLoginWidget GetWidget returns is destroyed with the dialog.
			var acc = Base.Widget<AccountLoginWidget>.GetWidget();

			if (acc != null)
			{
				acc.DestroyMyself();
			}
		}
	}
}
