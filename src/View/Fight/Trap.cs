/*
 * View of a trap entity. Its model is the effect named by the trap buff's fx id, and its collider
 * radius comes from the buff's range length. Trigger contacts are tracked so that enter and exit
 * notifications reach the logic trap, but only for traps cast by the main role.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic;
using Lannono.Logic.Fight;
using Lannono.Proto.FM;
using Lannono.View.Base;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lannono.View.Fight
{
    public class Trap : Entity
    {
        private EffectData _dEffect;
        private HashSet<Collider> _stayColliders = new HashSet<Collider>();

        protected override void OnModelCreate()
        {
            base.OnModelCreate();
            Utils.SetLayer(transform, LayerName.Trigger);
            Utils.SetLayer(ModelTf, LayerName.FX);
            // Trigger enters are forwarded through the DropItemOnEnter component's Action. Unity
            // needs a Rigidbody on one side of a contact to raise trigger messages, and gravity is
            // off so the trap stays in place.
            DropItemOnEnter script = gameObject.AddComponent<DropItemOnEnter>();
            script.Action = OnTriggerEnter;
            Rigidbody rb = gameObject.AddComponent<Rigidbody>();
            rb.useGravity = false;
        }

        protected override string RootName()
        {
            return "Traps";
        }

        protected override string OnModelPath()
        {
            BuffData dbuff = BuffHash.GetUnit(LogicEntity.DataId, true);
            // OnScale reads _dEffect, which is assigned here.
            _dEffect = EffectHash.GetUnit(dbuff.fx_id, true);
            return "Fx/" + _dEffect.path;
        }

        protected override float OnScale()
        {
            return _dEffect.scale;
        }

        protected override void OnColliderParam(ref float centerY, ref float radius, ref float height)
        {
            BuffRangeData rangeData = BuffRangeHash.GetUnit(LogicEntity.DataId, true);
            centerY = 1.0f;
            radius = rangeData.length;
            height = 3.0f;
        }

        private void OnTriggerEnter(Collider other)
        {
            // The set lets repeated stay callbacks send only one enter notification per collider
            // until it exits.
            if (!_stayColliders.Contains(other))
            {
                _stayColliders.Add(other);
                EntityMoveNtf(other, true);
            }
        }

        private void OnTriggerStay(Collider other)
        {
            OnTriggerEnter(other);
        }

        private void OnTriggerExit(Collider other)
        {
            // An exit always sends a notification, even for a collider that was never recorded.
            _stayColliders.Remove(other);
            EntityMoveNtf(other, false);
        }

        private void EntityMoveNtf(Collider other, bool isEnter)
        {
            Logic.Fight.Trap trap = LogicEntity as Logic.Fight.Trap;
            ulong mainId = Singleton<Logic.Fight.Scene>.Instance.MainRole.Id;
            // Only traps cast by the main role report contacts; dead units and the main role
            // itself are skipped.
            if (trap.SrcUnitId == mainId)
            {
                Unit unit = ViewHotFixBaseMgr.Instance.GetHotFixComponent<Unit>(other.gameObject);
                if (!unit.FightUnit.IsAlive)
                {
                    return;
                }

                ulong id = ViewHotFixBaseMgr.Instance.GetHotFixComponent<Entity>(other.gameObject).LogicEntity.Id;
                if (id != mainId)
                {
                    if (isEnter)
                    {
                        LogicEntity.EnterNtf(id);
                    }
                    else
                    {
                        LogicEntity.ExitNtf(id);
                    }
                }
            }
        }
    }
}
