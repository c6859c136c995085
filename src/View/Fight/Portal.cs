/*
 * Turns a portal model into a trigger that starts a scene transfer when the main role walks into
 * it.
 */
using System;

using Lannono.View.Base;
using Lannono.Proto.FM;

using Lannono.Logic.Fight;
using Lannono.Logic.Target;
using Lannono.Base;

namespace Lannono.View.Fight
{
    public class Portal : Entity
    {
        protected override void OnModelCreate()
        {
            base.OnModelCreate();

            Utils.SetLayer(transform, LayerName.Trigger);

            // The gravity-free Rigidbody lets Unity raise trigger events for the portal's
            // collider, which DropItemOnEnter forwards to OnTriggerEnter.
            gameObject.AddComponent<UnityEngine.Rigidbody>().useGravity = false;
            gameObject.AddComponent<DropItemOnEnter>().Action = OnTriggerEnter;
        }

        protected override string RootName()
        {
            return "Portals";
        }

        protected override string OnModelPath()
        {
            PortalData dPortal = DataMgr.Wrapper.Portals.GetUnit(LogicEntity.DataId);

            return "Building/Portal/" + dPortal.path;
        }

        private void OnTriggerEnter(UnityEngine.Collider other)
        {
            // Only the main role counts; TriggerEnter and SceneTransfer are dispatched before the
            // entity is told which role entered.
            if (null != ViewHotFixBaseMgr.Instance.GetHotFixComponent<MainRole>(other.gameObject))
            {
                EvtDispatcher.Dispatch((int)Logic.EvtType.TriggerEnter, LogicEntity.DataId);
                EvtDispatcher.Dispatch((int)Logic.EvtType.SceneTransfer, true);
                LogicEntity.EnterNtf(Singleton<Logic.Fight.Scene>.Instance.MainRole.Id);
            }
        }
    }
}
