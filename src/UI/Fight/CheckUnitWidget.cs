/*
 * Destroys every child under the scroll view's content node whenever the unit-check test event
 * fires. The subscription is made in Awake and removed in OnDestroy.
 */
using Lannono.Base;
using Lannono.UI.Base;
using UnityEngine;

namespace Lannono.UI.Fight
{
    public class CheckUnitWidget : Widget<CheckUnitWidget>
    {
        private Transform _model;
        private Transform _content;

        public override void Awake()
        {
            _content = transform.Find("ScrollView/Viewport/Content");
            _model = transform.Find("ScrollView/Viewport/Text");
            
            EvtDispatcher.Register((int)Proto.EventId.EVENT_TEST_UNIT_CHECK, Show);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)Proto.EventId.EVENT_TEST_UNIT_CHECK, Show);
        }

        private void Show(object obj)
        {
            Utils.DestroyChilds(_content);
        }
    }
}
