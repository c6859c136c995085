/*
 * Dialog that shows a localized title and rule text: SetTitle takes two language keys, and the
 * close button destroys the dialog.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Welfare
{
	public class PrayRuleWidget : Widget<PrayRuleWidget>
	{

		public override void Awake()
		{
			Utils.FindComponent<Button>(transform,"bg/close").onClick.AddListener(DestroyMyself);

		 }

		/// <summary>
		/// Both arguments are language keys, not display text.
		/// </summary>
		public void SetTitle(string titlePath,string rulePath)
		{
			 Utils.FindComponent<Text>(transform,"bg/title").text=DataMgr.Wrapper.Language.GetStr(titlePath);
			  Utils.FindComponent<Text>(transform,"bg/scroll/rule").text=DataMgr.Wrapper.Language.GetStr(rulePath);
		}

		protected override void OnRefresh()

		{

		}
	}

}
