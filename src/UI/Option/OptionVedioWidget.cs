/*
 * Graphics options panel. Awake looks up every toggle, slider and label by hierarchy path, wires
 * each control's change event to a handler that writes the matching entry of
 * Helper.MainRole.Option, and then calls Init to show the stored values. Because the listeners are
 * attached before Init, each control that Init changes also fires its handler. So on opening, the
 * stored values are written back, and side effects such as SetSceneLight and the SimpleMove
 * visibility are applied. The low/normal/high toggle rows store indexes 0, 1 and 2, and the view
 * toggles also persist the angle to PlayerPrefs.
 */
using Lannono.Base;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.View.Base;
using Lannono.View;
using Utils = Lannono.UI.Base.Utils;

namespace Lannono.UI.Option
{
	// 画面画质
	internal class OptionVedioWidget : Widget<OptionVedioWidget>
	{
		/// <summary>
		/// _3D and _2D choose the camera view; selecting _2D stores the 2.5D mode.
		/// </summary>
		Toggle _3D;
		Toggle _2D;

		Toggle _togDetail;
		Toggle _togShadow;

		/// <summary>
		/// Each low/normal/high triple maps to the stored values 0, 1 and 2 of one setting.
		/// </summary>
		Toggle _togDistanceLow;
		Toggle _togDistanceNormal;
		Toggle _togDistanceHigh;

		Toggle _togSignLow;
		Toggle _togSignNormal;
		Toggle _togSignHigh;

		Toggle _togModelLow;
		Toggle _togModelNormal;
		Toggle _togModelHigh;

		Toggle _togParticalLow;
		Toggle _togParticalNormal;
		Toggle _togParticalHigh;

		// 最大显示数量
		Slider _numberSlider;
		/// <summary>
		/// Holds the GraphicEffect value; its float is truncated to int when stored.
		/// </summary>
		Slider _effectSlider;
		// 数量描述文字
		Text _number;



		public override void Awake()
		{
			_togDistanceLow = Utils.FindComponent<Toggle>(transform, "bg/Text_graphic/manager/Text_distance/Toggle_low");
			_togDistanceNormal = Utils.FindComponent<Toggle>(transform, "bg/Text_graphic/manager/Text_distance/Toggle_normal");
			_togDistanceHigh = Utils.FindComponent<Toggle>(transform, "bg/Text_graphic/manager/Text_distance/Toggle_high");

			_togSignLow = Utils.FindComponent<Toggle>(transform, "bg/Text_graphic/manager/Text_sign/Toggle_low");
			_togSignNormal = Utils.FindComponent<Toggle>(transform, "bg/Text_graphic/manager/Text_sign/Toggle_normal");
			_togSignHigh = Utils.FindComponent<Toggle>(transform, "bg/Text_graphic/manager/Text_sign/Toggle_high");

			_togModelLow = Utils.FindComponent<Toggle>(transform, "bg/Text_graphic/manager/Text_model/Toggle_low");
			_togModelNormal = Utils.FindComponent<Toggle>(transform, "bg/Text_graphic/manager/Text_model/Toggle_normal");
			_togModelHigh = Utils.FindComponent<Toggle>(transform, "bg/Text_graphic/manager/Text_model/Toggle_high");

			_togParticalLow = Utils.FindComponent<Toggle>(transform, "bg/Text_graphic/manager/Text_partical/Toggle_low");
			_togParticalNormal  = Utils.FindComponent<Toggle>(transform, "bg/Text_graphic/manager/Text_partical/Toggle_normal");
			_togParticalHigh = Utils.FindComponent<Toggle>(transform, "bg/Text_graphic/manager/Text_partical/Toggle_high");

			_togDetail = Utils.FindComponent<Toggle>(transform, "bg/Text_graphic/manager/Text_detail/Toggle");
			_togShadow = Utils.FindComponent<Toggle>(transform, "bg/Text_graphic/manager/Text_shadow/Toggle");

			_numberSlider = Utils.FindComponent<Slider>(transform, "bg/Text_number/Slider");
			_effectSlider = Utils.FindComponent<Slider>(transform, "bg/Text_graphic/manager/Text_effect/Slider");
			_number = Utils.FindComponent<Text> (transform, "bg/Text_number/Slider/Handle Slide Area/Handle/Text_value");
			_3D = Utils.FindComponent<Toggle> (transform, "bg/Text_view/Toggle_3D");
			_2D = Utils.FindComponent<Toggle> (transform, "bg/Text_view/Toggle_2.5D");

			
			// Handlers only react when a toggle turns on, so switching from low to high writes
			// index 2 once, and the low toggle turning off writes nothing.
			_togDistanceLow.onValueChanged.AddListener (delegate(bool isOn){ if(isOn) OnDistanceChanged(0); });
			_togDistanceNormal.onValueChanged.AddListener (delegate(bool isOn){ if(isOn) OnDistanceChanged(1); });
			_togDistanceHigh.onValueChanged.AddListener (delegate(bool isOn){ if(isOn) OnDistanceChanged(2); });

			_togSignLow.onValueChanged.AddListener (delegate(bool isOn){ if(isOn) OnSignChanged(0); });
			_togSignNormal.onValueChanged.AddListener (delegate(bool isOn){ if(isOn) OnSignChanged(1); });
			_togSignHigh.onValueChanged.AddListener (delegate(bool isOn){ if(isOn) OnSignChanged(2); });

			_togModelLow.onValueChanged.AddListener (delegate(bool isOn){ if(isOn) OnModelChanged(0); });
			_togModelNormal.onValueChanged.AddListener (delegate(bool isOn){ if(isOn) OnModelChanged(1); });
			_togModelHigh.onValueChanged.AddListener (delegate(bool isOn){ if(isOn) OnModelChanged(2); });

			_togParticalLow.onValueChanged.AddListener (delegate(bool isOn){ if(isOn) OnParticalChanged(0); });
			_togParticalNormal.onValueChanged.AddListener (delegate(bool isOn){ if(isOn) OnParticalChanged(1); });
			_togParticalHigh.onValueChanged.AddListener (delegate(bool isOn){ if(isOn) OnParticalChanged(2); });

			// The detail and shadow toggles pass themselves along so the handler can restyle their
			// background as well as store the flag.
			_togDetail.onValueChanged.AddListener((bool isOn) =>{OnDetailToggleClicked(_togDetail,isOn);});
			_togShadow.onValueChanged.AddListener((bool isOn) =>{OnShadowToggleClicked(_togShadow,isOn);});

			// The minimum is set before Init assigns the stored count, so a stored 0 is not
			// clamped up to a higher minimum from the prefab.
			_numberSlider.minValue = 0;
			_numberSlider.onValueChanged.AddListener(OnNumberSliderChanged);
			_effectSlider.onValueChanged.AddListener(OnEffectSliderChanged);

			_3D.onValueChanged.AddListener (On3DClicked);
			_2D.onValueChanged.AddListener (On2DClicked);

			// Must run after the listeners above are attached; that order is what lets the loaded
			// values also drive the handlers.
			Init();
		}


		void Init()
		{
			// Both the 2D and 2.5D stored angles select the _2D toggle, and once its handler
			// fires, a stored VLT_2D is rewritten as VLT_2_5D. Any other value leaves both toggles
			// as they are.
			ViewLockType viewType =(ViewLockType)Helper.MainRole.Option.ViewAngle;
			switch (viewType) {
			case ViewLockType.VLT_2D:
			case ViewLockType.VLT_2_5D:
				_2D.isOn = true;
				break;
			case ViewLockType.VLT_3D:
				_3D.isOn = true;
				break;
			default:
				break;
			}

			// Values outside 0..2 select no toggle, which leaves the prefab's default state and
			// writes nothing.
			switch(Helper.MainRole.Option.GetValue("Distance")) {
			case 0:
				_togDistanceLow.isOn = true;
				break;
			case 1:
				_togDistanceNormal.isOn = true;
				break;
			case 2:
				_togDistanceHigh.isOn = true;
				break;
			}

			// Uses the same keys as the handlers below; the spellings must match, or reads and
			// writes go to different entries.
			switch(Helper.MainRole.Option.GetValue("SignDetial")) {
			case 0:
				_togSignLow.isOn = true;
				break;
			case 1:
				_togSignNormal.isOn = true;
				break;
			case 2:
				_togSignHigh.isOn = true;
				break;
			}

			switch(Helper.MainRole.Option.GetValue("ModelDetial")) {
			case 0:
				_togModelLow.isOn = true;
				break;
			case 1:
				_togModelNormal.isOn = true;
				break;
			case 2:
				_togModelHigh.isOn = true;
				break;
			}

			switch(Helper.MainRole.Option.GetValue("ParticalDetial")) {
			case 0:
				_togParticalLow.isOn = true;
				break;
			case 1:
				_togParticalNormal.isOn = true;
				break;
			case 2:
				_togParticalHigh.isOn = true;
				break;
			}

			// Setting a slider's value only invokes its listener when the value changes, so the
			// _number label is refreshed here only if MaxRole differs from the slider's current
			// value.
			_numberSlider.value = Helper.MainRole.Option.MaxRole;
			_effectSlider.value = Helper.MainRole.Option.GetValue("GraphicEffect");

			// The same rule holds for toggles: ToggleSwitch restyles the background only if the
			// loaded flag differs from the toggle's prefab state.
			_togDetail.isOn = Helper.MainRole.Option.LoadOption("GraphicDetial");
			_togShadow.isOn = Helper.MainRole.Option.LoadOption("RoleShadow");
		}


		void OnDistanceChanged(int index)
		{
			Helper.MainRole.Option.SetValue("Distance", index);
		}

		void OnSignChanged(int index)
		{
			Helper.MainRole.Option.SetValue("SignDetial", index);
			// Sign, model and particle changes also re-apply scene lighting; a distance change
			// does not.
			Lannono.View.Base.Utils.SetSceneLight();
		}

		void OnModelChanged(int index)
		{
			Helper.MainRole.Option.SetValue("ModelDetial", index);
			Lannono.View.Base.Utils.SetSceneLight();
		}

		void OnParticalChanged(int index)
		{
			Helper.MainRole.Option.SetValue("ParticalDetial", index);
			Lannono.View.Base.Utils.SetSceneLight();
		}

		void OnNumberSliderChanged(float value)
		{
			// Truncates toward zero, so 12.7 becomes 12; the count is written both to MaxRole and
			// to the MaxNumber value entry.
			int number = (int)value;
			_number.text = number.ToString();
			Helper.MainRole.Option.MaxRole = number;
			Helper.MainRole.Option.SetValue("MaxNumber", number);
		}

		void OnEffectSliderChanged(float value)
		{
			Helper.MainRole.Option.SetValue("GraphicEffect", (int)value);
		}

		void OnDetailToggleClicked(Toggle tog,bool isOn)
		{
			ToggleSwitch(tog,isOn);
			Helper.MainRole.Option.SetToggleOption("GraphicDetial",isOn);
		}

		void OnShadowToggleClicked(Toggle tog, bool isOn)
		{
			ToggleSwitch(tog,isOn);
			Helper.MainRole.Option.SetToggleOption("RoleShadow",isOn);
		}

		void On3DClicked(bool isOn)
		{
			if (isOn) {
				// Shows the SimpleMove object found beside the bottom canvas; the 2.5D handler
				// hides it.
				UIRoot.GetCanvas(CanvasLevel.Bottom).parent.Find("SimpleMove").gameObject.SetActive(true);
				Helper.MainRole.Option.ViewAngle = (int)ViewLockType.VLT_3D;
				// Persisted to PlayerPrefs as well as to the option object.
				PlayerPrefs.SetInt("ViewAngle", (int)ViewLockType.VLT_3D);
			}
		}

		void On2DClicked(bool isOn)
		{
			if (isOn) {
				Helper.MainRole.Option.ViewAngle = (int)ViewLockType.VLT_2_5D;
				UIRoot.GetCanvas(CanvasLevel.Bottom).parent.Find("SimpleMove").gameObject.SetActive(false);
				PlayerPrefs.SetInt("ViewAngle", (int)ViewLockType.VLT_2_5D);
			}
		}


		/// <summary>
		/// Makes the Background image transparent (alpha 0) when on and opaque (alpha 1) when off,
		/// keeping its white tint.
		/// </summary>
		void ToggleSwitch(Toggle tog ,bool show)
		{
			Utils.FindComponent<Image>(tog.transform,"Background").color = new Color(1,1,1,show?0:1);
		}
	}
}
