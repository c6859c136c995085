/*
 * Shows one UI effect for a set time. Init stores the row and schedules CloseFX after fx_time
 * seconds, and Start instantiates the effect prefab under the widget. Start reads the row, so Init
 * must run first, as FXEventHander does right after Create.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.Base;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine;

namespace Lannono.UI.Common
{
    public class FXWidget : Widget<FXWidget>
    {
        private float _timer;
        private float _time;
        private UiFxData _uiFxData;
        public override void Awake()
        {
            _timer = Time.time;
        }

        public override void Start()
        {
            GameObject fxObj = ResourceMgr.Instantiate("Prefabs/FX/UI/" + _uiFxData.fx_path);
            Lannono.UI.Base.Utils.IsTopCanvasWidget(this.transform);
            Lannono.UI.Base.Utils.SetParent(this.transform,fxObj.transform);
            // Scales the effect by the table value and places it at local z of -2.
            fxObj.transform.localScale = Vector3.one*_uiFxData.fx_scale;
            fxObj.transform.localPosition = Vector3.back*2f;
        }

        private void CloseFX(object obj)
        {
            DestroyWidget(true);
        }

        public void Init(UiFxData uiFxData)
        {
            _uiFxData = uiFxData;
            _time = uiFxData.fx_time;
            // Seconds become milliseconds, so 1.5 gives 1500; any fraction of a millisecond is
            // truncated.
            global::Helper.TimerHeap.CreateTimer((int)(uiFxData.fx_time * 1000), CloseFX, null);
        }
    }

}
