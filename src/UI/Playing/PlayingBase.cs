/*
 * Base for playing widgets: subscribes to the main role's death event in Awake and removes it in
 * OnDestroy; subclasses react by overriding OnFightDie, which does nothing here.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic;
using Lannono.UI.Base;
using Lannono.UI.Scene;
using UnityEngine;

namespace Lannono.UI.Playing
{
    public class PlayingBase<T> : Widget<T> where T : PlayingBase<T>, new()
    {
        public override void Awake()
        {
            // The third argument ties the subscription to the main role id, and Remove passes the
            // same id.
            EvtDispatcher.Register(EventDefine.eFightDie, OnFightDie, Helper.MainRole.Id);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove(EventDefine.eFightDie, OnFightDie, Helper.MainRole.Id);
        }

        protected virtual void OnFightDie(object obj)
        {

        }
    }
}
