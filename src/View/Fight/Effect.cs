/*
 * Spawns a visual effect driven by the effect table. CreateT only makes an empty "FX" object and
 * records the id and owner. Start then reads the effect row, instantiates the prefab under that
 * object, parents it to a mount on the owner or to a shared "FXs" root, and sets position,
 * rotation, scale and layer. OnLoad arms a timer for the particle lifetime that calls Stop. Stop
 * and OnDestroy share one flag, so Stop closes the effect at most once.
 */
using Lannono.Base;
using Lannono.Logic;
using Lannono.Proto.FM;
using Lannono.View.Base;
using UnityEngine;

namespace Lannono.View.Fight
{
    public class Effect : ViewMonoBase
    {
        protected Transform _owerTf;
        int _id;

        static GameObject _root;

        Timer _timer;

        public static Effect Create(int id, Transform owerTf)
        {
            return CreateT<Effect>(id, owerTf);
        }

        // 返回特效本身的类型
        public static T CreateT<T>(int id, Transform owerTf) where T : Effect, new()
        {
            // An id of 0 means no effect: the caller gets null and must check for it, as
            // DropItem.OnDestroy does.
            if (id == 0)
            {
                return null;
            }

            GameObject obj = new GameObject("FX");
            T effect = new T();
            effect.SetGameObject(obj);
            effect._id = id;
            effect._owerTf = owerTf;
            return effect;
        }

        // 播放完毕，会自动销毁
        bool _isDestory = false;
        /// <summary>
        /// The flag makes a second Stop call do nothing, whether it comes from the lifetime timer
        /// or from the owner's teardown. Once OnDestroy has set the flag, Stop no longer calls
        /// Close.
        /// </summary>
        public virtual void Stop()
        {
            if (! _isDestory)
            {
                _isDestory = true;
                Close();
            }
        }

        public override void OnDestroy()
        {
            _isDestory = true;
        }

        public override void Awake()
        {
            // The shared root is created by the first effect. Unity's bool conversion also treats
            // a destroyed object as false, so a new root is made if the old one is gone.
            if (! _root)
            {
                _root = new GameObject("FXs");
            }
        }

        public override void Start()
        {   
            // 特效不能在Awake里做，因为Awake之前可能已经调用Effect.Create()了，导致Transform是null
            if (transform == null || _owerTf == null)
            {
                return;
            }
           
            EffectData dEffect = DataMgr.Wrapper.EffectHash.GetUnit(_id);

            Load(dEffect);
            Attach(dEffect);
            if (! dEffect.is_attach)
            {
                // A detached effect sits under the FXs root, so its local position here is the
                // mount's world position plus the offset. An attached effect keeps its prefab
                // position relative to the mount.
                transform.localPosition = Mount(dEffect).position + GetOffsetPosition();
            }
            transform.localRotation = _owerTf.rotation;
            transform.localScale = GetScale(dEffect);

            if (dEffect.is_top)
            {
                Utils.SetLayer(gameObject, LayerName.FX);
            }
        }

        protected virtual Vector3 GetOffsetPosition()
        {
            return Vector3.zero;
        }

        protected virtual Vector3 GetScale(EffectData dEffect)
        {
            return dEffect.scale * Vector3.one;
        }

        void Load(EffectData dEffect)
        {
            string path = "Prefabs/FX/" + dEffect.path;
            Transform tf = ResourceMgr.Instantiate(path).transform;
            tf.name = Name(path);

            transform.name = tf.name;
            Utils.SetParent2(transform, tf);

            OnLoad(tf);
        }

        protected virtual void OnLoad(Transform effectTf)
        {
            // The particle lifetime is multiplied by 1000 and truncated to an int for the timer;
            // for instance, a lifetime of 1.5 gives a 1500 ms timer.
            float time = Lannono.View.Base.Utils.GetParticleSystemLifeTime(effectTf) * 1000f;
            _timer = Helper.TimerHeap.CreateTimer((int)time, p => Stop());
        }

        string Name(string path)
        {
            // For "Prefabs/FX/a/b" this returns "b". With no slash, LastIndexOf gives -1 and the
            // whole path is kept.
            int i = path.LastIndexOf('/');
            return path.Substring(i + 1);
        }
        
        protected virtual Transform Mount(EffectData dEffect)
        {
            UnitMount mountEnum = (UnitMount)dEffect.mount;
            // The child is looked up by the enum name of the table's mount value. If it is
            // missing, an error is logged and null is returned.
            Transform mount = _owerTf.Find(mountEnum.ToString());
            if (mount == null)
            {
                Debug.LogError("Effect[" + _id + "] mount to unit[" + _owerTf.name + mountEnum.ToString() + 
                    "]'s mount failed!");
                return null;
            }
            return mount;
        }

        public override void Close()
        {
            base.Close();
            if (_timer != null)
            {
                // Marks the pending lifetime timer with DeleteTag and drops the reference, so a
                // later Close skips it.
                _timer.DeleteTag = true;
                _timer = null;
            }
        }

        void Attach(EffectData dEffect)
        {
            Transform parent = _root.transform;
            if (dEffect.is_attach)
            {
                parent = Mount(dEffect);
            }

            Utils.SetParent2(parent, transform);
        }
    }
}
