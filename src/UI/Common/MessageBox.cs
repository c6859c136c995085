/*
 * Shows a confirm/cancel dialog. Open creates it and fills in the text, OK label, optional toggle
 * and result callback; the callback receives true from OK and false from Cancel, and the dialog is
 * destroyed after it runs. OpenWithCountDown does the same, then sets a timer and registers the
 * dialog with WidgetHotFixMgr. Update then counts down, rewrites the OK label with the remaining
 * seconds in brackets, and destroys the dialog at zero without calling the callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using Lannono.Base;
using Lannono.UI.Base;
using Lannono.Proto.FM;
using Lannono.DataMgr;
using Lannono.Proto.CS;
using Lannono.Proto;
using System;
using System.Text;

namespace Lannono.UI.Common
{
	public class MessageBox : Widget<MessageBox>
	{
		public static void Open(string content,
								System.Action<bool> callback=null,
		                        string okText="确认",
			                    bool isShowToggle=false,
			                    System.Action<bool> onToggleChange=null)
		{			
			var widget = Widget<MessageBox>.Create("");
			widget.Init(content, callback, okText, isShowToggle, onToggleChange);
		}

		public static void OpenWithCountDown(string content,
		                        		     float countDownTime,
		                        		     System.Action<bool> callback = null,
							                 string okText = "确认",
							                 bool isShowToggle=false,
							                 System.Action<bool> onToggleChange=null)
		{
			var widget = Widget<MessageBox>.Create("");
			widget.Init(content, callback, okText, isShowToggle, onToggleChange);
			// These are set after Init. Update does nothing until _isTime is true, and Awake sets
			// it to false.
			widget._timer = countDownTime;
			widget._isTime = true;
			WidgetHotFixMgr.Instance.AddToUpdate(widget);			
		}

		private UnityEngine.UI.Button _ok;
		private UnityEngine.UI.Button _cannel;
		private UnityEngine.UI.Text _content;
		UnityEngine.UI.Toggle _toggle;
		System.Action<bool> _onCallback;
		System.Action<bool> _onToggleChange;

		float _timer;
		bool _isTime;
		/// <summary>
		/// Reused each frame to rebuild the OK label without allocating a new builder.
		/// </summary>
		StringBuilder sb = new StringBuilder();

		public override void Awake()
		{			
			_ok = transform.Find("Panel/Ok").gameObject.GetComponent<UnityEngine.UI.Button>();
			_cannel = transform.Find("Panel/Cancel").gameObject.GetComponent<UnityEngine.UI.Button>();
			_content = transform.Find("Panel/Content").gameObject.GetComponent<UnityEngine.UI.Text>();
			_toggle = Lannono.UI.Base.Utils.FindComponent<UnityEngine.UI.Toggle>(transform, "Panel/Content/Toggle");
			_ok.onClick.AddListener(OnOK);
			_cannel.onClick.AddListener(OnCancel);
			_toggle.onValueChanged.AddListener((bool isOn) => { OnToggleChange(isOn);} );
			gameObject.AddComponent<GraphicRaycaster>();
			_isTime = false;
			Utils.IsTopCanvasWidget(transform);
		}

		void Init(string content, System.Action<bool> callback, string okText, bool isShowToggle, System.Action<bool> onToggleChange)
		{
			_content.text = Hades.DataMgr.Wrapper.Language.GetStr(content);
			_ok.gameObject.SetActive(true);
			_cannel.gameObject.SetActive(true);
			// The countdown later appends "(n)" to this label.
			_ok.gameObject.GetComponentInChildren<UnityEngine.UI.Text>().text = okText;
			_onCallback = callback;
			// Without the flag, the toggle stays as the prefab has it and _onToggleChange stays
			// null, so toggle changes are ignored.
			if (isShowToggle)
			{
				_toggle.gameObject.SetActive(true);
				_onToggleChange = onToggleChange;
			}
		}

		void OnOK()
		{
			if(_onCallback!=null)
			{
				_onCallback(true);
			}
			DestroyWidget();
		}

		void OnCancel()
		{
			if (_onCallback != null)
			{
				_onCallback(false);
			}
			DestroyWidget();
		}

		void OnToggleChange(bool isOn)
		{
			if (_onToggleChange != null)
			{
				_onToggleChange(isOn);
			}
		}

		public override void Update()
		{
			if(!_isTime)
			{
				return;
			}
			_timer -= Time.deltaTime;
			// Expiry closes the dialog without invoking the callback, so the caller receives
			// neither true nor false.
			if (_timer <= 0)
			{
				DestroyWidget();
				return;
			}
			var txt = _ok.gameObject.GetComponentInChildren<UnityEngine.UI.Text>();
			if (txt != null)
			{
				int start = txt.text.LastIndexOf("(");
				// Length from the last "(" to the end, e.g. "OK(5)" gives start = 2, length = 3.
				int length = txt.text.Length - start;
				sb.Length = 0;
				sb.Append(txt.text);

				// A label with no "(" gives start -1, so nothing is removed and "OK" becomes
				// "OK(5)". On each later frame the old count is stripped and the new one appended,
				// rounded, so 4.6 shows as 5.
				if (start > 0)
					sb.Remove(start, length);
				sb.AppendFormat("({0})", Mathf.RoundToInt(_timer));
				txt.text = sb.ToString();
			}
		}
	}
}
