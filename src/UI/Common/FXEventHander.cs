/*
 * Connects UI effects to events. The constructor registers one dispatcher handler per UIFX row,
 * using the row id as the event type, and each handler spawns an FXWidget for that row. The
 * finalizer removes the stored delegates, because removal needs the same instances that were
 * registered.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.Base;
using Lannono.Proto.FM;
using System;
using System.Collections.Generic;
using Lannono.UI.Base;

namespace Lannono.UI.Common
{
    public class FXEventHander
    {

        private Dictionary<int, Action<object>> _calls;
        public FXEventHander()
        {
            _calls = new Dictionary<int, Action<object>>();

            //完成后缓存到dic并注册事件监听
            foreach (var item in UIFX.GetUnits())
            {
                // Each foreach iteration has its own item variable, so every lambda keeps its own
                // id.
                Action<object> fx = (obj) => {   PlayFX(item.id);};
                // A duplicate row id would make Dictionary.Add throw.
                _calls.Add(item.id,fx);
                EvtDispatcher.Register(item.id, fx, 0);
            }
        }

        ~FXEventHander()
        {
            UIFX.GetUnits();
            foreach (var item in _calls)
            {
                EvtDispatcher.Remove(item.Key, item.Value, 0);
            }
        }

        private void PlayFX(int evtType)
        {

            // Every row whose id matches spawns its own widget.
            foreach(var item in UIFX.GetUnits())
            {
                if(evtType==item.id)
                {
                    Widget<FXWidget>.Create("").Init(item);
                }
            }
        }

    }
}
