/*
 * Base view object for fight units. Create builds a bare GameObject at the given position and yaw,
 * links a UnitHelper to the new instance, and returns it without a model. SetLogicEntity binds the
 * logic entity and runs OnModelCreate. That call loads and parents the model, registers the entity
 * with the scene, adds a capsule trigger, moves the object under a root grouped by name, and
 * multiplies its scale. Subclasses adjust the behaviour through virtual hooks for model path,
 * root, scale and collider size.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Logic.Fight;
using Lannono.View.Base;
using UnityEngine;

namespace Lannono.View.Fight
{
    public class Entity : ViewMonoBase
    {
        public Lannono.Logic.Fight.Entity LogicEntity
        {
            set;
            get;
        }

        public Transform ModelTf
        {
            set;
            get;
        }

        protected bool _isDefualtRole = false;


        public static T Create<T>(Vector3 pos, float angle, bool isDefualtRole = false) where T : Entity, new()
        {
            GameObject obj = new GameObject();
            var helper = obj.AddComponent<UnitHelper>();
            Transform tf = obj.transform;
            tf.position = pos;
            tf.rotation = Quaternion.Euler(0, angle, 0);

            T entity = new T();
            helper.SetHotFixBase(entity);
            entity.SetGameObject(obj);
            entity._isDefualtRole = isDefualtRole;
            return entity;
        }

        /// <summary>
        /// Root objects cached by name and shared by every entity. Init only forgets them, so
        /// AttachRoot makes a new root of that name the next time it is needed.
        /// </summary>
        static Dictionary<string, Transform> _roots = new Dictionary<string, Transform>();
        public static void Init()
        {
            _roots.Clear();
        }

        public void SetLogicEntity(Lannono.Logic.Fight.Entity logicEntity)
        {
            LogicEntity = logicEntity;
            OnModelCreate();
        }


        protected virtual void OnModelCreate()
        {
            // The model is loaded first; the collider, root parenting and scaling below all act on
            // the object that now holds ModelTf.
            Load();

            if (LogicEntity != null)
            {
                SingletonBehaviour<Scene>.Instance.AddUnit(this);
                gameObject.name = LogicEntity.Name();
            }
            OnAddCollider();
            AttachRoot();
            // Scale is applied last and multiplied in, so collider sizes already divided by
            // OnScale end up at their intended world size.
            transform.localScale = transform.localScale * OnScale();
        }

        // Warning: 在OnDestroy()里做一些持久化的事情
        public override void OnDestroy()
        {
            LogicEntity = null;
        }

        private void Load()
        {
            OnLoadModel();

            string path = OnModelPath();
            // The model object is named after the last path segment; for example "Drop/x" gives
            // "x". OnModelPath is asked again here, so for a default role the name does not come
            // from the prefab that was actually loaded.
            if (path != "")
            {
                int i = path.LastIndexOf('/');
                ModelTf.name = path.Substring(i + 1);
            }
            Utils.SetParent2(transform, ModelTf);
        }

        void AttachRoot()
        {
            // An override of RootTransform wins. Otherwise one GameObject per RootName is created
            // once and reused by every later entity with that name.
            Transform root = RootTransform();
            if (root == null)
            {
                string rootName = RootName();
                if (! _roots.ContainsKey(rootName))
                {
                    GameObject orphans = new GameObject(rootName);
                    _roots.Add(rootName, orphans.transform);
                }
                root = _roots[rootName];
            }

            transform.SetParent(root);
        }


        public virtual void OnLoadModel()
        {
            string path = "";
            if (_isDefualtRole)
            {
                path = "Character/DefualtRole";
            }
            else
            {
                path = OnModelPath();
            }
            // The prefab is instantiated only when there is a path and no model has been set yet,
            // so a subclass that assigns ModelTf earlier skips this load.
            if (! path.Equals(string.Empty) && ModelTf == null)
            {
                path = "Prefabs/" + path;

                // 如果主角资源需要用到切场景资源没切换的情况，如选角界面，
                // 需要在这里加上主角的资源DonDestroyOnLoad接口
                if (this is MainRole)
                {
                    ResourceMgr.DontDestroyOnLoad(path);
                }

                ModelTf = ResourceMgr.Instantiate(path).transform;
            }
        }
        protected virtual string OnModelPath()
        {
            return string.Empty;
        }

        protected virtual Transform RootTransform()
        {
            return null;
        }
        protected virtual string RootName()
        {
            return "Orphans";
        }

        protected virtual float OnScale()
        {
            return 1f;
        }


        protected virtual void OnAddCollider()
        {
            CapsuleCollider capsuleCollider = gameObject.AddComponent<CapsuleCollider>();
            capsuleCollider.isTrigger = OnIsTrigger();

            float scale = 1f;
            // A scale of zero or below falls back to 1. With scale 2 the defaults are height 1,
            // centerY 0.5 and radius 0.25, which the root's ×2 scale turns into a world capsule of
            // height 2 and radius 0.5. OnColliderParam may then replace these values.
            if (OnScale() > Mathf.Epsilon)
            {
                scale = OnScale();
            }
            float height = 2f / scale;
            float centerY = height / 2f;
            float radius = 0.5f / scale;
            OnColliderParam(ref centerY, ref radius, ref height);

            capsuleCollider.center = new Vector3(0f, centerY, 0f);
            capsuleCollider.radius = radius;
            capsuleCollider.height = height;
        }

        protected virtual void OnColliderParam(ref float centerY, ref float radius, ref float height)
        {

        }
        protected virtual bool OnIsTrigger()
        {
            return true;
        }

        public virtual void SetPoint(Vector3 targetPos, int inTime = 0, int easeType = 1)
        {}

        public virtual void MoveTo(Vector3 position)
        {}

        public virtual void RealTimeDestroy()
        {
            Close();
        }
    }
}
