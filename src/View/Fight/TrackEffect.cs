/*
 * Projectile effect that flies from its owner toward the target's Chest mount at a fixed speed and
 * invokes a callback on arrival. Create configures it and adds it to the per-frame update list.
 * Start finds the mount, Update moves the effect, and Stop can also destroy the target object.
 */
using Lannono.Logic;
using UnityEngine;

namespace Lannono.View.Fight
{
    class TrackEffect : Effect
    {
        private Transform _target;
        private bool _destroyTarget;
        private float _speed;
        private Transform _mountTf;
        private System.Action _onEnd;

        public static TrackEffect Create(int id, Transform owerTf, Transform target, float speed, System.Action onEnd, bool destroyTarget = false)
        {
            TrackEffect fx = CreateT<TrackEffect>(id, owerTf);
            fx._target = target;
            fx._speed = speed;
            fx._onEnd = onEnd;
            fx._destroyTarget = destroyTarget;

            View.Base.ViewHotFixBaseMgr.Instance.AddToUpdate(fx);
            return fx;
        }

        public override void Start()
        {
            // Without an owner, the mount lookup is skipped, so the first Update stops the effect
            // without calling onEnd.
            if (_owerTf == null)
            {
                return;
            }

            base.Start();


            UnitMount mount = UnitMount.Chest;
            // The mount is found by the child name "Chest" anywhere under the target; if it is
            // missing, Update stops the effect without calling onEnd.
            _mountTf = View.Base.Utils.FindChildRecursively(_target, mount.ToString());
            if (_mountTf == null)
            {
                Debug.LogError(_target.gameObject.ToString() + "'s Chest is invalid!");
            }

            // Matches the owner's world scale.
            transform.localScale = _owerTf.lossyScale;
        }

        public override void Update()
        {
            if (_mountTf == null)
            {
                Stop();
                return;
            }

            float step = _speed * Time.deltaTime;
            // Arrival is reached when the remaining distance is less than this frame's step. For
            // example, speed 10 with a deltaTime of 0.02 gives a 0.2 step. Stop runs before onEnd.
            if (Vector3.Distance(transform.position, _mountTf.position) < step)
            {
                Stop();
                _onEnd();
                return;
            }

            transform.LookAt(_mountTf);
            transform.position = Vector3.MoveTowards(transform.position, _mountTf.position, step);
        }

        public override void Stop()
        {
            if (_destroyTarget && _target != null)
            {
                Destroy(_target.gameObject);
            }

            base.Stop();
        }
    }
}
