/*
 * Shows a full-screen loading view whose slider and percentage follow Event_Loading_Process values
 * from 0 to 1, and closes itself when the value reaches 1. Awake subscribes before anything else,
 * so progress sent right after creation is shown, and Start fills the background and text from a
 * loading-tips entry. Destroying the view broadcasts Event_Scene_Load and then runs the callback
 * given to Init, so Init must be called before the view closes for the callback to run.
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
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Common
{
	public class LoadingWidget : Widget<LoadingWidget>
	{
		public static string WidgetPath = "Common/Loading";

		private Slider _progress;
		private Text _progressText;
		private Text _desc;
		private System.Action _loadingOver;

		public override void Awake()
		{
			EvtDispatcher.Register(EventConst.Event_Loading_Process, OnProgress);
			Utils.IsTopCanvasWidget(transform);
			_progress = Utils.FindComponent<Slider>(transform, "Loading/Slider");
			_progressText = transform.Find("Loading/Progress").GetComponent<Text>();
			_desc = transform.Find("desc").GetComponent<Text>();			
			UIRoot.ResetUISize();
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}

		public override void Start()
		{
			base.Start();
			LoadingtipsData data = Wrapper.LoadingTipsHash.GetTips();
			transform.Find("Background").GetComponent<Image>().sprite = Lannono.Base.ResourceMgr.LoadSprite("Loading/"+data.image_path);
			SetDesc(Wrapper.Language.GetStr(data.tips));
		}

		public void SetDesc(string str)
		{
			_desc.text = str;
		}

		public void Init(System.Action callBack=null)
		{
			_loadingOver = callBack;
		}

		void OnProgress(object obj)
		{
			float progress = (float)obj;
			_progress.value = progress;
			// The value is truncated, not rounded: 0.456 becomes 45, and appending the char gives
			// "45%".
			_progressText.text = ((int)(progress * 100)).ToString() + '%';
			// Only an exact 1 closes the view, and the handler is removed here, so later progress
			// events are not received.
			if(progress == 1)
			{
				PopLayout();
				EvtDispatcher.Remove(EventConst.Event_Loading_Process, OnProgress);
			}
		}

		void OnLoadOver(object obj)
		{
			PopLayout();				
			EvtDispatcher.Remove(EventConst.Event_Loading_Process, OnProgress);
		}

		public override void OnDestroy()
		{
			// Event_Scene_Load goes out before the Init callback runs, so listeners such as
			// MoveToTarget.SceneEnter run first.
			EvtDispatcher.Dispatch(EventConst.Event_Scene_Load, null);
			_loadingOver?.Invoke();
			UIRoot.CutUISize();
		}
	}
}
