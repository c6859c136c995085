/*
 * Watches game events for guide triggers. On construction it subscribes HandleEvent to every
 * non-zero condition type in the guide table. When an event's type, param and val all match a
 * guide condition, it opens a GuideWidget for that guide. After a guide load it also raises a
 * one-off SceneEnter event for a level-1 main role, so scene-entry guides can fire.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic;
using Lannono.Proto.Com;
using Lannono.UI.Base;
using UnityEngine;

namespace Lannono.UI.Story
{
    public class GuideEventHandler
    {
        public GuideEventHandler()
        {
            Start();
            EvtDispatcher.Register((int)EvtType.OnLoadGuide, OnLoadGuide);
        }

        /// <summary>
        /// Mirrors Start: it removes HandleEvent from each non-zero condition type, then drops the
        /// OnLoadGuide subscription.
        /// </summary>
        ~GuideEventHandler()
        {
            foreach (var guideData in GuideHash.GetUnits())
            {
                for (int i = 0; i < guideData.guide_conds.Count; i++ )
                {
                    if (guideData.guide_conds[i].type != 0) {
                        EvtDispatcher.Remove(guideData.guide_conds[i].type, HandleEvent);
                    }
                }
            }

            EvtDispatcher.Remove((int)EvtType.OnLoadGuide, OnLoadGuide);
        }
        private bool _isSend = false;

        private void OnLoadGuide(object obj)
        {
            // SceneEnter is deferred through a timer of 1000 instead of running straight away.
            Helper.TimerHeap.CreateTimer(1000, (aa)=>{
                SceneEnter();
            });
        }

        private void SceneEnter()
        {
            // _isSend is set only once the event is sent, so a load at a higher level does not use
            // up the one-off dispatch. The payload (SceneEnter, 0, 1) is what a guide condition
            // must match.
            if (!_isSend && Helper.MainRole.RoleInfo.level == 1)
            {
                TypeParamVal typeParamVal = new TypeParamVal();
                typeParamVal.type = (int)EvtType.SceneEnter;
                typeParamVal.param = 0;
                typeParamVal.val = 1;
                EvtDispatcher.Dispatch((int)EvtType.SceneEnter, typeParamVal);
                _isSend = true;
            }
        }

        public void Start()
        {
            var guides = GuideHash.GetUnits();
            foreach (var guideData in guides)
            {
                for (int i = 0; i < guideData.guide_conds.Count; i++)
                {
                    if (guideData.guide_conds[i].type != 0)
                    {
                        EvtDispatcher.Register(guideData.guide_conds[i].type, HandleEvent);
                    }
                }
            }
        }

        private void HandleEvent(object param)
        {
            //自动任务不显示引导(或者在部分时候不显示引导)
            if (Lannono.Logic.Culture.RoleHash.MainRole.Quests.AutoQuest)
            {
                return;
            }

            var typeParamVal = param as TypeParamVal;
            var guides = GuideHash.GetUnits();
            foreach (var guideData in guides)
            {
                for (int i = 0; i < guideData.guide_conds.Count; i++)
                {
                    // All three fields must match exactly; the name lookup stops a second guide
                    // from opening while an object named GuideWidget(Clone) is found.
                    if (guideData.guide_conds[i].type == typeParamVal.type &&
                        guideData.guide_conds[i].param == typeParamVal.param &&
                        guideData.guide_conds[i].val == typeParamVal.val &&
                        GameObject.Find("GuideWidget(Clone)") == null)
                    {
                        CustomUI guideWidget = CustomUI.Create<GuideWidget>("Story/GuideWidget");
                        var guideWidgetT = guideWidget as GuideWidget;
                        guideWidgetT.ShowGuide(guideData);
                    }
                }
            }
        }
    }
}
