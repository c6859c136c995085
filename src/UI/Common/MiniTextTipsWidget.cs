/*
 * Shows one text tip at a time, with a title and a scrollable description. Open closes any
 * instance already shown, creates a new one, fills it and moves it under the top canvas. The close
 * and OK buttons share one handler, which destroys the tip and passes false to _onCallback when
 * one is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Lannono.Base;
using Lannono.UI.Base;
using Lannono.Proto.FM;
using Lannono.DataMgr;
using Lannono.Proto.CS;
using Lannono.Proto;

namespace Lannono.UI.Common
{
	public class MiniTextTipsWidget : Widget<MiniTextTipsWidget>
	{
		private Text _lbTitle;
		private Text _lbDesc;
		private Button _btnClose;
		private Button _btnOk;
		private System.Action<bool> _onCallback;

		public override void Awake()
		{
			_btnClose = Utils.FindComponent<Button>(transform, "Title/Close");
			_btnOk = Utils.FindComponent<Button>(transform, "Title/btnOK");
			_lbDesc = Utils.FindComponent<Text>(transform, "ScrollView/Viewport/desc");
			_lbTitle = Utils.FindComponent<Text>(transform, "Title/txt");
			Image image = Utils.FindComponent<Image>(transform, "mask");
		}

		public override void Start()
		{
			base.Start();
			_btnClose.onClick.AddListener(OnBtnClose);
			// Both buttons close the tip; OK carries no separate result.
			_btnOk.onClick.AddListener(OnBtnClose);
		}

		public static void Open(string content,string title = "提示")
		{
			// Destroying the existing instance first keeps at most one tip from Open on screen.
			MiniTextTipsWidget widget = MiniTextTipsWidget.GetWidget();
			if (widget != null)
			{
				widget.OnClose(widget.gameObject);
			}
			widget = MiniTextTipsWidget.Create("");
			widget.SinkWidget(false);
			widget.Init(title, content);
			// Reparented after Init so it draws on the top canvas.
			Utils.SetParent(UIRoot.GetCanvas(CanvasLevel.Top), widget.transform);
		}

		private void OnBtnClose()
		{
			DestroyMyself();
			if(_onCallback!=null)
			{
				_onCallback(false);
			}
		}

		private void Init(string title, string content)
		{
			_lbTitle.text = title;
			_lbDesc.text = content;
		}

		private void OnClose(GameObject go)
		{
			DestroyMyself();
		}
	}
}
