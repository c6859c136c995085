/*
 * Shows the progress of an additive scene load as a percentage label and a slider, over a
 * background image and description taken from the loading-tips data. Awake subscribes to
 * SceneAdditiveProgress and SceneAdditiveLoadOver and caches the child components, and Start then
 * fills in the art and text. Each progress event carries a boxed float that OnProgress multiplies
 * by 100 and passes to SetProgress. The widget calls DestroyWidget and removes both handlers
 * either when progress reaches exactly 100 or when the load-over event arrives, whichever comes
 * first.
 */
using System.Linq;
using DG.Tweening;
using System;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic;
using Lannono.View;
using Lannono.UI.Base;
using Lannono.Proto.FM;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.App {
    public class Progress : Widget<Progress> 
    {
        Slider  _slider;
        Text    _progressText;
        Text    _desc;

        public override void Awake()
        {
            EvtDispatcher.Register((uint)EvtType.SceneAdditiveProgress, OnProgress);
            EvtDispatcher.Register((uint)EvtType.SceneAdditiveLoadOver, OnLoadOver);


            _progressText           = transform.Find("Loading/Progress").GetComponent<Text>();
            _desc                   = transform.Find("desc").GetComponent<Text>();
            _slider                 = transform.Find("Loading/Slider").GetComponent<Slider>();


        }

        public override void Start()
        {
            base.Start();

            Utils.IsTopCanvasWidget(transform);

            LoadingtipsData tips = DataMgr.Wrapper.LoadingTipsHash.GetTips();
            transform.Find ("Background").GetComponent<Image> ().sprite = ResourceMgr.LoadSprite ("Loading/" + tips.image_path);
            SetDesc (DataMgr.Wrapper.Language.GetStr (tips.tips));
        }

        void OnLoadOver(object obj)
        {
            DestroyWidget();
            EvtDispatcher.Remove((uint)EvtType.SceneAdditiveProgress, OnProgress);
            EvtDispatcher.Remove((uint)EvtType.SceneAdditiveLoadOver, OnLoadOver);
        }

        public void SetDesc(string str)
        {
            _desc.text = str;
        }

        public void SetProgress(int val)
        {
            _progressText.text   = val + "%";
            // Only the slider is clamped to at least 1, so a value of 0 shows "0%" in the label
            // but a 0.01 bar.
            _slider.value           = (float)Math.Max(1, val) /100.0f; 
            if (val == 100)
            {
                DestroyWidget();
                EvtDispatcher.Remove((uint)EvtType.SceneAdditiveProgress, OnProgress);
                EvtDispatcher.Remove((uint)EvtType.SceneAdditiveLoadOver, OnLoadOver);
            }
        }

        void OnProgress(object obj)
        {
            // The payload must be a boxed float, and unboxing any other type throws. Truncation
            // drops the fraction, so 0.456 becomes 45.
            float val = (float)obj * 100;
            SetProgress ((int)val);
        }
    }
}
