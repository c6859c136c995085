/*
 * Puts a role on a riding mount and takes it off again. Up instantiates the mount prefab, places
 * the role's root under it and the role model under the prefab's ride point, and points the camera
 * at the mount; Down reverses this and destroys the mount. Animation calls reach the mount's
 * Animator only while riding, and Init must run before Up.
 */
using System;
using Lannono.Base;
using Lannono.View.Base;
using UnityEngine;

namespace Lannono.View.Fight
{
    public class Rider
    {
        private Transform _root;
        private Transform _modelTF;
        private Transform _ma;
        private Animator _animator;

        private bool _isUp = false;

        public void Init(Transform root, Transform modelTF)
        {
            _isUp = false;
            _root = root;
            _modelTF = modelTF;
        }

        public bool IsUp()
        {
            return _isUp;
        }

        /// <summary>
        /// Repeated calls while riding do nothing, so only one mount instance exists at a time.
        /// </summary>
        public void Up()
        {
            if (!_isUp)
            {
                _isUp = true;

                _ma = ResourceMgr.Instantiate("Prefabs/Character/Role/ma").transform;
                Debug.LogError(_ma.name);
                _animator = _ma.Find("ma").GetComponent<Animator>();
                Debug.LogError(_animator);

                _root.SetParent2(_ma);
                Transform ride = _ma.Find("ma/ride");
                Debug.LogError(ride.name);
                ride.SetParent2(_modelTF);

                SingletonBehaviour<CameraController>.Instance.Target = _ma.Find("ma/ma");
            }
        }

        /// <summary>
        /// Does nothing when not riding; otherwise the model goes back under the root and the mount
        /// instance is destroyed.
        /// </summary>
        public void Down()
        {
            if (_isUp)
            {
                _isUp = false;
                _root.SetParent2(_modelTF);
                // The camera follows the role's Origin mount again, as before the ride.
                SingletonBehaviour<CameraController>.Instance.Target = _root.FindChildRecursively(Logic.UnitMount.Origin.ToString());
                UnityEngine.Object.Destroy(_ma.gameObject);
                _animator = null;
                _ma = null;
            }
        }

        public void Run()
        {
            PlayAnimation(AnimatorName.Run);
        }

        public void Idle()
        {
            PlayAnimation(AnimatorName.Idle);
        }

        public void Jump()
        {
            PlayAnimation(AnimatorName.Jump);
        }

        public void SetMoving(bool move)
        {
            if (_isUp)
            {
                _animator.SetBool(AnimatorParamName.IsMoving, move);
            }
        }

        /// <summary>
        /// Ignored when not riding, with no Animator, or with an empty name; refresh restarts the
        /// state on layer 0 from time 0.
        /// </summary>
        public void PlayAnimation(string name, bool refresh = false)
        {
            if (!_isUp) { return; }

            if (null == _animator || "" == name)
            {
                return;
            }

            if (!_animator.HasState(0, Animator.StringToHash(name)) && _animator.HasState(1, Animator.StringToHash(name)))
            {
                Debug.LogError("Animation " + name + " is invalid!");
                return;
            }

            if (refresh)
            {
                _animator.Play(name, 0, 0);
            }
            else
            {
                _animator.Play(name);
            }
        }
    }
}
