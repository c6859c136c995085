/*
 * Builds the death panel on the top canvas, offering revival at the current position or at the
 * birth point. Awake labels both buttons and wires each one to send its choice. It also reads the
 * current scene's revive entry to show the cost on the current-position button, and hides the cost
 * icon when the scene has no entry. Created is raised in Awake and cleared when a choice is made,
 * just before the panel destroys itself.
 */
using System;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using Utils = Lannono.UI.Base.Utils;
using Object = UnityEngine.Object;
using Text = UnityEngine.UI.Text;
using Button = UnityEngine.UI.Button;
using Image = UnityEngine.UI.Image;
using Vector3 = UnityEngine.Vector3;
using Lannono.Proto.FM;

namespace Lannono.UI.Common
{
	using Scene = Lannono.Logic.Fight.Scene;
	public class RoleDeadWidget : Widget<RoleDeadWidget>
	{
		public static bool Created { get; set; }

		public override void Awake()
		{
			Created = true;
			Utils.SetParent(UIRoot.GetCanvas(CanvasLevel.Top), transform);
			Utils.ResetRectTransform(this);
			var button = Utils.FindComponent<Button>(transform, "bg/resurgence2");
			var button2 = Utils.FindComponent<Button>(transform, "bg/resurgence3");
		    Utils.FindComponent<Text>(button.transform, "Text").text = Language.GetStr("ui_dead_frpcur");
		    Utils.FindComponent<Text>(button2.transform, "Text").text = Language.GetStr("ui_dead_frpbrithpoint");
		    Utils.FindComponent<Text>(transform, "Text").text = Language.GetStr("ui_dead_msg");
			var image = Utils.FindComponent<Image>(button.transform, "icon");
			var text = Utils.FindComponent<Text>(button.transform, "icon/cost");
			button.onClick.AddListener(() => { OnButtonClick(FightRevivePos.FrpCurPos); });
			button2.onClick.AddListener(() => { OnButtonClick(FightRevivePos.FrpBirthPos); });
		    // The revive table is keyed by the current scene id. Its consume param picks the item
		    // icon, and val is the amount shown.
		    SceneReviveData data = SceneReviveHash.GetUnit(Scene.Instance.Id);
			if (data != null)
			{
				image.sprite = Utils.GetItemIconByDataId(data.consume.param);
				text.text = data.consume.val.ToString();
                Utils.FindComponent<Text>(button.transform, "icon/tip").text = Language.GetStr("ui_scene_dead_revive_cost");
			}
			else
			{
				button.transform.Find("icon").gameObject.SetActive(false);
			}
		}

		private void OnButtonClick(FightRevivePos frp)
		{
			Scene.Instance.MainRole.FightReviveNtf(frp);
			// The flag is cleared before Destroy, so code that checks Created sees the panel as
			// closed once a choice is sent.
			Created = false;
			Object.Destroy(gameObject);
		}
	}
}
