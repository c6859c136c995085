/*
 * Registers each instance with WidgetHotFixMgr when constructed, again when its game object is
 * bound, and reports every child it parents before doing the reparenting itself.
 */
using Lannono.Base;
using Lannono.UI.Base;
using UnityEngine;

namespace Lannono.View
{
    public class UIMonoBehaviour:MonoBehaviourEx
    {
        public UIMonoBehaviour()
        {
            WidgetHotFixMgr.Instance.AddStart(this);
        }

        public override void SetGameObject(GameObject go)
        {
            base.SetGameObject(go);
            WidgetHotFixMgr.Instance.AddGameObject(go, this);
        }

        public override void SetChild(UnityEngine.Transform p, UnityEngine.Transform c)
        {
            // The manager is told of the new parent-child pair before the transform is actually
            // moved.
            WidgetHotFixMgr.Instance.SetParent(this.gameObject, c.gameObject);
            Utils.SetParent(p, c);
        }
    }
}
