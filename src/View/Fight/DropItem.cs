/*
 * View side of an item dropped in a fight. Once the logic entity is set, OnModelCreate loads the
 * item's drop model and scale from the item table, adds a trigger with a gravity-free rigidbody,
 * and lifts the item onto walkable ground. It then attaches a drop effect and a name flag and
 * dispatches DropItemEnter. A contact with the main role reports the pickup to the logic entity.
 * OnDestroy removes the effect and the flag and dispatches DropItemLeave.
 */
using System;
using Lannono.Base;
using Lannono.Logic.Fight;
using Lannono.View.Base;
using UnityEngine;

namespace Lannono.View.Fight
{
    public class DropItem : Entity
    {
        DropItemEffect _effetct = null;
        DropFlag _flag = null;


        protected override void OnModelCreate()
        {
            base.OnModelCreate();
            gameObject.AddComponent<DropItemOnEnter>().Action = OnTriggerEnter;
            transform.SetLayer(LayerName.Trigger);
            // Unity raises trigger events only when one of the two colliders has a Rigidbody.
            // Gravity is off so the item stays at the height set below.
            gameObject.AddComponent<Rigidbody>().useGravity = false;

            // 保证掉落物在 世界坐标不会有第二层
            Vector3 pos = transform.position;
            pos = Singleton<Logic.Fight.Scene>.Instance.MainRole.GetWalkablePos(pos) + Vector3.up * 0.2f;
            transform.position = pos;

            int effectId = DataMgr.Wrapper.MiscHash.GetUnit("drop_effect_id").value;
            _effetct = Effect.CreateT<DropItemEffect>(effectId, ModelTf);

            _flag = DropFlag.Create(this);

            EvtDispatcher.Dispatch((int)Evts.DropItemEnter, LogicEntity.Id, 0u);
        }

        protected override string RootName()
        {
            return "DropItem";
        }

        protected override string OnModelPath()
        {
            Proto.FM.ItemData dItem = DataMgr.Wrapper.ItemHash.GetUnit(LogicEntity.DataId);
            return "Drop/" + dItem.drop;
        }

        protected override float OnScale()
        {
            Proto.FM.ItemData dItem = DataMgr.Wrapper.ItemHash.GetUnit(LogicEntity.DataId);
            return dItem.drop_scale;
        }

        /// <summary>
        /// Overrides the base defaults with a fixed capsule divided by the model scale, so the root
        /// scaling in OnModelCreate brings it back to world radius 1 and height 2. For example,
        /// drop_scale 0.5 gives a local radius 2, height 4 and centre 2.
        /// </summary>
        protected override void OnColliderParam(ref float centerY, ref float radius, ref float height)
        {
            centerY = 1f;
            radius = 1f;
            height = 2f;
            float scale = OnScale();
            centerY = centerY / scale;
            radius = radius / scale;
            height = height / scale;
        }

        void OnTriggerEnter(Collider other)
        {
            MainRole mainRole = ViewHotFixBaseMgr.Instance.GetHotFixComponent<MainRole>(other.gameObject);
            // A pickup is reported only when the collider belongs to the main role's view and the
            // logic-side main role currently has PickItem set.
            if (mainRole != null && Singleton<Logic.Fight.Scene>.Instance.MainRole.PickItem)
            {
                LogicEntity.EnterNtf(Singleton<Logic.Fight.Scene>.Instance.MainRole.Id);
            }
        }

        public override void OnDestroy()
        {
            if (_effetct != null)
            {
                _effetct.Stop();
                _effetct = null;
            }
            if (_flag != null)
            {
                UnityEngine.Object.Destroy(_flag.gameObject);
                _flag = null;
            }
            // Runs after the effect and flag are torn down but before base.OnDestroy, which clears
            // the LogicEntity this line still reads.
            EvtDispatcher.Dispatch((int)Evts.DropItemLeave, LogicEntity.Id, 0u);
            base.OnDestroy();
        }
    }
}
