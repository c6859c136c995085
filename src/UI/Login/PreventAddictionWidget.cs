/*
 * Anti-addiction registration form. Awake localizes the labels and wires submit and close. Submit
 * sends the entered name and ID through Player only when CheckID accepts the ID, then closes the
 * form.
 */
using UnityEngine;
using UnityEngine.UI;

using Lannono.UI.Base;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic.Login;
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Login
{
	public class PreventAddictionWidget : Widget<PreventAddictionWidget>
	{
		InputField _name;
		InputField _id;
        public override void Awake()
        {
			Utils.FindComponent<Text>(transform, "title").text = Language.GetStr("ui_addiction_title");
			Utils.FindComponent<Text>(transform, "name").text = Language.GetStr("ui_addiction_name");
			Utils.FindComponent<Text>(transform, "id").text = Language.GetStr("ui_addiction_id");
			Utils.FindComponent<Text>(transform, "submit/Text").text = Language.GetStr("ui_addiction_submit");

			Utils.FindComponent<Button>(transform, "submit").onClick.AddListener(Submit);
			Utils.FindComponent<Button>(transform, "close").onClick.AddListener(()=>{DestroyMyself();});

			_name = Utils.FindComponent<InputField>(transform, "name/InputField");
			_id = Utils.FindComponent<InputField>(transform, "id/InputField");
		}

		private void Submit()
		{
			if (CheckID())
			{
				Singleton<Player>.Instance.AntiAddictionRegisterReq(_name.text, _id.text);
				DestroyMyself();
			}
		}

		/// <summary>
		/// Accepts 15 or 18 characters made only of digits or X after upper-casing, so a lowercase
		/// 'x' passes and X may appear at any position. Every failure pushes the same error message
		/// and returns false.
		/// </summary>
		private bool CheckID()
		{
			string id = _id.text.ToUpper();
			if (id.Length != 15 && id.Length != 18)
			{
				EvtDispatcher.Dispatch((int)EventDefine.PUSH_MSG, "ui_addiction_errorid");
				return false;
			}
			foreach(char c in id)
			{
				if (c >= '0' && c <= '9' || c == 'X')
				{
					continue;
				}
				else
				{
					EvtDispatcher.Dispatch((int)EventDefine.PUSH_MSG, "ui_addiction_errorid");
					return false;
				}
			}
			return true;
		}
	}
}
