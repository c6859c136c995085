/*
 * Pet operate panel. Awake finds six action buttons and the name and power labels under "bg".
 * Start binds every button to OnClickCulture, which opens PetCultureTabWidget under the shared top
 * bar with the "Common/LeftTabWidget" layout. The pet list page assigns Id on selection, and
 * OnRefresh draws nothing.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.Base;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;
using Utils = Lannono.UI.Base.Utils;

namespace Lannono.UI.Culture.Pet
{
	public class PetOperatePanelWidget : Widget <PetOperatePanelWidget>
	{
		#region 变量定义
		public ulong Id { get; set; }

		Text txtPetName;
		Text txtPetPower;

		Button btnFight;
		Button btnCulture;
		Button btnRevive;
		Button btnFree;
		Button btnHatch;
		Button btnEditName;

		#endregion
		#region 方法定义

		override public void Awake()
		{
			btnFight = Utils.FindComponent<Button>(this.transform, "bg/btnFight");
			btnCulture = Utils.FindComponent<Button>(this.transform, "bg/btnCulture");
			btnRevive = Utils.FindComponent<Button>(this.transform, "bg/btnRevive");
			btnFree = Utils.FindComponent<Button>(this.transform, "bg/btnFree");
			btnHatch = Utils.FindComponent<Button>(this.transform, "bg/btnHatch");
			btnEditName = Utils.FindComponent<Button>(this.transform, "bg/btnEditName");

			txtPetName = Utils.FindComponent<Text>(this.transform, "bg/txtPetName");
			txtPetPower = Utils.FindComponent<Text>(this.transform, "bg/txtPetPower");
		}

		override public void Start()
		{
			base.Start();

			// All six buttons share one handler, so each press opens the same culture view.
			btnFight.onClick.AddListener(OnClickCulture);
			btnCulture.onClick.AddListener(OnClickCulture);
			btnRevive.onClick.AddListener(OnClickCulture);
			btnFree.onClick.AddListener(OnClickCulture);
			btnHatch.onClick.AddListener(OnClickCulture);
			btnEditName.onClick.AddListener(OnClickCulture);
		}

		void OnClickCulture()
		{
			// The title is looked up in Language by its key string.
			UI.Common.MainTopWidget.CreateTopAndWidget<PetCultureTabWidget>(Language.GetStr("宠物养成"), "Common/LeftTabWidget");
		}

		override protected void OnRefresh()
		{

		}
		#endregion
    }
}
