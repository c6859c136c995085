/*
 * Spinner that turns its "loadingTexture" child every frame and, after _waitingTime seconds, asks
 * its WaitWidgetHandle to remove it. It registers itself for per-frame updates in Awake.
 */
using Lannono;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;
namespace Lannono.UI.Common
{
	public class WaitingWidget : Widget<WaitingWidget>
	{
		/// <summary>
		/// Timeout in seconds, counted from the first Update.
		/// </summary>
		private float _waitingTime = 10f;
		/// <summary>
		/// Degrees per frame rather than per second, so the spin speed follows the frame rate.
		/// </summary>
		private float _rotateSpeed = 5f;
		private float _timer;
		private Transform _loadingTexture;
		private WaitWidgetHandle _waitWidgetHandle;
		public override void Awake()
		{
			Utils.IsTopCanvasWidget(base.transform);
			this._loadingTexture = base.transform.Find("loadingTexture");
			WidgetHotFixMgr.Instance.AddToUpdate(this);
		}
		public void Init(WaitWidgetHandle waitWidgetHandle)
		{
			this._waitWidgetHandle = waitWidgetHandle;
		}
		public override void Update()
		{
			if (this._loadingTexture != null)
			{
				this._loadingTexture.Rotate(Vector3.back, this._rotateSpeed);
			}
			this._timer += Time.deltaTime;
			// Init must have supplied the handle before this point; the handle then destroys this
			// widget.
			if (this._timer > this._waitingTime)
			{
				this._waitWidgetHandle.DestroyWaitingWidget();
			}
		}
	}
}
