/*
 * Base for view objects run by the shared view manager. Construction queues Start, and binding a
 * GameObject registers this object against it. Close destroys the whole GameObject tree, or only
 * this object when no GameObject is bound.
 */
using Lannono.Base;
using UnityEngine;
using Lannono.UI.Base;

namespace Lannono.View.Base
{
    public class ViewMonoBase : MonoBehaviourEx
    {


        public ViewMonoBase()
        {
            ViewHotFixBaseMgr.Instance.AddStart(this);
        }

        public override void SetGameObject(GameObject go)
        {
            base.SetGameObject(go);
            ViewHotFixBaseMgr.Instance.AddGameObject(go, this);
        }

        public virtual void Close()
        {
            if (gameObject == null)
            {
                ViewHotFixBaseMgr.Instance.Destroy(this);
                return;
            }
            ViewHotFixBaseMgr.Instance.Destroy(gameObject);
        }

        public override void SetChild(Transform p, Transform c)
        {
            // The registrations of c move under this object's own GameObject, not under p.
            ViewHotFixBaseMgr.Instance.SetParent(gameObject, c.gameObject);
            Lannono.UI.Base.Utils.SetParent(p, c);
        }
    }
}
