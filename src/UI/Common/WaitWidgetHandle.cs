/*
 * Connects two dispatcher events to a single WaitingWidget. Both are registered in the constructor
 * and removed again in the finalizer. A timeout inside the widget calls back through
 * DestroyWaitingWidget, which takes the same path as the WaitCMDBack event.
 */
using Lannono;
using Lannono.Base;
using System;
namespace Lannono.UI.Common
{
	/// <summary>
	/// Keeps at most one spinner alive; events CreateWaitingWidget and WaitCMDBack show and hide it.
	/// </summary>
	public class WaitWidgetHandle
	{
		private WaitingWidget _curWaitingWidget;
		public WaitWidgetHandle()
		{
			EvtDispatcher.Register((int)Logic.EvtType.WaitCMDBack, new Action<object>(this.OnWaitCMDBack), 0uL);
			EvtDispatcher.Register((int)Logic.EvtType.CreateWaitingWidget, new Action<object>(this.OnCreateWaitingWidget), 0uL);
		}
		~WaitWidgetHandle()
		{
			EvtDispatcher.Remove((int)Logic.EvtType.WaitCMDBack, new Action<object>(this.OnWaitCMDBack), 0uL);
			EvtDispatcher.Remove((int)Logic.EvtType.CreateWaitingWidget, new Action<object>(this.OnCreateWaitingWidget), 0uL);
		}
		private void OnWaitCMDBack(object obj)
		{
			// Does nothing when no spinner is up. Clearing the field afterwards lets the next
			// create event build a new one.
			if (this._curWaitingWidget != null)
			{
				this._curWaitingWidget.DestroyMyself();
				this._curWaitingWidget = null;
			}
		}
		private void OnCreateWaitingWidget(object obj)
		{
			// Repeated create events while a spinner is up are ignored.
			if (this._curWaitingWidget == null)
			{
				this._curWaitingWidget = WaitingWidget.Create("");
				this._curWaitingWidget.SinkWidgetEX(false);
				// Gives the widget this handle so its timeout can call DestroyWaitingWidget.
				this._curWaitingWidget.Init(this);
			}
		}
		public void DestroyWaitingWidget()
		{
			this.OnWaitCMDBack(null);
		}
	}
}
