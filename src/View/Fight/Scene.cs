/*
 * Keeps the view side of the fight scene in step with the logic scene, mapping logic unit ids to
 * view entities. Units are created from CREATE_UNIT events, from Init for the main role, and from
 * Update's distance scan around the main role. They are removed when a DESTROY_UNIT event reaches
 * Destroy. Other roles are split into full roles and default roles, so that the number of full
 * roles stays near the main role's MaxRole option. The object survives scene loads, so Init clears
 * all per-scene tracking, and Update does nothing until the main role view exists. Clicks on units
 * select them as the logic scene's target.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.Logic.Login;
using System;
using System.Collections.Generic;
using UnityEngine;
using EvtType = Lannono.Logic.EvtType;

namespace Lannono.View.Fight
{
    public class Scene : SingletonBehaviour<Scene>
    {
        /// <summary>
        /// Ids that OnUnitCreate has already handled; a repeated create for the same id is ignored
        /// until Destroy removes that id.
        /// </summary>
        private List<ulong> _createdList = new List<ulong>();
        /// <summary>
        /// 玩家创建
        /// </summary>
        private Dictionary<ulong, Entity> _entitys;
        /// <summary>
        /// 其他玩家
        /// </summary>
        private List<ulong> _createdRoles;
        /// <summary>
        /// 其他默认角色
        /// </summary>
        private List<ulong> _createdDefualtRoles;
        /// <summary>
        /// UIcamera
        /// </summary>
        public Camera UICamera;
        /// <summary>
        /// 玩家
        /// </summary>
        public MainRole MainRole { get; private set; }

        /// <summary>
        /// 创建单位距离
        /// </summary>
        float _entityCreateDis;

        public override void Awake()
        {
            // Units within this distance of the main role are created by Update, and units at or
            // beyond it are destroyed.
            _entityCreateDis = MiscHash.GetUnit("player_view_range", true).value;
            // The object persists across scene loads, which is why Init resets every tracking
            // collection.
            DontDestroyOnLoad(gameObject);
            _entitys = new Dictionary<ulong, Entity>();
            _createdRoles = new List<ulong>();
            _createdDefualtRoles = new List<ulong>();
            EvtDispatcher.Register(EvtType.CREATE_UNIT, OnUnitCreate);
            EvtDispatcher.Register(EvtType.DESTROY_UNIT, OnUnitRemove);
        }

        public override void Start()
        {
            Singleton<InputManager>.Instance.InputClickItem += OnTargetClick;
        }

        public override void Update()
        {
            if (MainRole == null || MainRole.transform == null)
            {
                return;
            }

            // Each frame creates or destroys at most one unit, because both branches break out of
            // the loop.
            foreach (var item in Singleton<Logic.Fight.Scene>.Instance.CreatedIDs())
            {
                float distance = Vector3.Distance(item.Value.PositionOfCreate, MainRole.transform.position);

                if (!_entitys.ContainsKey(item.Key))
                {
                    // A unit without a registered view is created when it is in range and not yet
                    // flagged IsCreated, or whenever IsEntity() is true regardless of distance.
                    // The flag is set before the create call.
                    if ((distance <= _entityCreateDis && !item.Value.IsCreated) || item.Value.IsEntity())
                    {
                        item.Value.IsCreated = true;

                        bool isDefaultRole = false;
                        // Once the full roles reach the cap, new units become default roles. For
                        // example, with MaxRole 5 and 5 full roles, 6 > 5 marks the next one
                        // default.
                        if ((_createdRoles.Count + 1) > Helper.MainRole.Option.MaxRole)
                        {
                            isDefaultRole = true;
                        }

                        UnitCreateContext param = new UnitCreateContext(item.Value, item.Value.PositionOfCreate, item.Value.AngleOfCreate, isDefaultRole);
                        OnUnitCreate(param);
                        break;
                    }
                    continue;
                }

                if (distance >= _entityCreateDis)
                {
                    // Removal order: the logic entity is told first, then the logic scene, then
                    // the DESTROY_UNIT event reaches OnUnitRemove, which destroys the view.
                    item.Value.OnViewDelete();
                    Singleton<Logic.Fight.Scene>.Instance.OnDestroyViewUnit(item.Key);
                    EvtDispatcher.Dispatch(EvtType.DESTROY_UNIT, item.Key);
                    break;
                }
            }


            // When full roles exceed the cap, for example after MaxRole drops, only the oldest
            // (front of the list) is destroyed in this frame. The return skips the default-role
            // handling for this frame.
            if (_createdRoles.Count > Helper.MainRole.Option.MaxRole)
            {
                int count = _createdRoles.Count - Helper.MainRole.Option.MaxRole;
                for (int i = 0; i < count; i++)
                {
                    if (_entitys.ContainsKey(_createdRoles[0]))
                    {
                        _entitys[_createdRoles[0]].LogicEntity.OnViewDelete();
                        Singleton<Logic.Fight.Scene>.Instance.OnDestroyViewUnit(_createdRoles[0]);
                        EvtDispatcher.Dispatch(EvtType.DESTROY_UNIT, _createdRoles[0]);
                        break;
                    }
                }

                return;
            }

            // When there is room under the cap, the oldest default-role view is destroyed, one per
            // frame.
            if (_createdRoles.Count < Helper.MainRole.Option.MaxRole && _createdDefualtRoles.Count > 0)
            {
                int count = Helper.MainRole.Option.MaxRole - _createdRoles.Count;
                for (int i = 0; i < count && _createdDefualtRoles.Count > 0; i++)
                {
                    if (_entitys.ContainsKey(_createdDefualtRoles[0]))
                    {
                        _entitys[_createdDefualtRoles[0]].LogicEntity.OnViewDelete();
                        Singleton<Logic.Fight.Scene>.Instance.OnDestroyViewUnit(_createdDefualtRoles[0]);
                        EvtDispatcher.Dispatch(EvtType.DESTROY_UNIT, _createdDefualtRoles[0]);
                        break;
                    }
                }
            }
        }

        public override void OnDestroy()
        {
            Singleton<InputManager>.Instance.InputClickItem -= OnTargetClick;
            // Tearing down this scene view also sends a logout request.
            Singleton<Login>.Instance.LogoutReq();
        }

        public void Init(Camera uiCamera)
        {
            UICamera = uiCamera;

            // The main role view is created from the logic scene's context only after all tracking
            // is cleared, and before the logic scene is told that entering is complete.
            Entity.Init();
            _createdList.Clear();
            _entitys.Clear();
            // _createdDefualtRoles is cleared here as well.
            _createdDefualtRoles.Clear();
            _createdRoles.Clear();

            OnUnitCreate(Singleton<Logic.Fight.Scene>.Instance.MainRoleCtx);
            Singleton<Logic.Fight.Scene>.Instance.SpaceEnterCompletely();
        }

        public void AddUnit(Entity entity)
        {
            // Ignores entities without a logic entity, and ignores repeated ids, so the first view
            // registered for an id is kept.
            if (_entitys != null && entity.LogicEntity != null)
            {
                ulong id = entity.LogicEntity.Id;
                if (!_entitys.ContainsKey(id))
                {
                    _entitys.Add(id, entity);
                }
            }
        }

        public Entity GetEntity(ulong id)
        {
            Entity e = null;
            if (_entitys.ContainsKey(id))
            {
                e = _entitys[id];
            }
            return e;
        }

        private void OnUnitCreate(object param)
        {
            UnitCreateContext ctx = param as UnitCreateContext;
            // Repeat creates for an id return early. Types are matched exactly with ==, so a
            // subclass of a listed logic type takes none of the branches.
            if (_createdList.Contains(ctx.Entity.Id))
            {
                return;
            }

            Logic.Fight.Entity e = ctx.Entity;
            Type t = e.GetType();
            Entity en = null;
            if (t == typeof(Logic.Fight.MainRole))
            {
                MainRole = Entity.Create<MainRole>(ctx.Position, ctx.FaceDegree);
                en = MainRole;
            }
            else if (t == typeof(Logic.Fight.Role))
            {
                en = Entity.Create<Role>(ctx.Position, ctx.FaceDegree, ctx.IsDefaultRole);
                // Roles are recorded in the full or default list so that Update can enforce
                // MaxRole.
                if (ctx.IsDefaultRole)
                {
                    _createdDefualtRoles.Add(e.Id);
                }
                else
                {
                    _createdRoles.Add(e.Id);
                }
            }
            else if (t == typeof(Logic.Fight.Npc))
            {
                en = Entity.Create<Npc>(ctx.Position, ctx.FaceDegree);
            }
            else if (t == typeof(Logic.Fight.Monster))
            {
                en = Entity.Create<Monster>(ctx.Position, ctx.FaceDegree);
            }
            else if (t == typeof(Logic.Fight.Portal))
            {
                en = Entity.Create<Portal>(ctx.Position, ctx.FaceDegree);
            }
            else if (t == typeof(Logic.Fight.DropItem))
            {
                en = Entity.Create<DropItem>(ctx.Position, ctx.FaceDegree);
            }
            else if (t == typeof(Logic.Fight.Trap))
            {
                en = Entity.Create<Trap>(ctx.Position, ctx.FaceDegree);
            }
            en.SetLogicEntity(e);
            _createdList.Add(e.Id);
        }

        private void OnUnitRemove(object param)
        {
            ulong id = (ulong)param;
            Destroy(id);
        }

        private void Destroy(ulong id)
        {
            // Only ids registered in _entitys are acted on; the view is destroyed and the id is
            // dropped from every tracking collection.
            if (_entitys.ContainsKey(id))
            {
                _entitys[id].RealTimeDestroy();
                if (_createdList.Contains(id))
                {
                    _createdList.Remove(id);
                }
                _entitys.Remove(id);
                if (_createdRoles.Contains(id))
                {
                    _createdRoles.Remove(id);
                }
                if (_createdDefualtRoles.Contains(id))
                {
                    _createdDefualtRoles.Remove(id);
                }
            }
        }

        public Vector3 GetPosOnGround(Vector3 pos)
        {
            bool error;
            // Keeps x and z and takes y from the logic scene's terrain height.
            return new Vector3(pos.x, Singleton<Logic.Fight.Scene>.Instance.Height(pos, out error), pos.z);
        }

        /// <summary>
        /// npc
        /// </summary>
        public Entity GetNPC(int dataId)
        {
            // Returns the first match in dictionary enumeration order, or null when no view has
            // that data id.
            foreach (Entity e in _entitys.Values)
            {
                if (dataId == e.LogicEntity.DataId)
                {
                    return e;
                }
            }
            return null;
        }

        private void OnTargetClick(GameObject obj)
        {
            UnitHelper helper = obj.GetComponent<UnitHelper>();
            if (helper != null)
            {
                ulong id = (helper.HotFixBase as Unit).FightUnit.Id;
                // Clicks on the main role, or on ids without a registered view, leave the selected
                // target unchanged.
                if (_entitys.ContainsKey(id) && _entitys[id] != MainRole)
                {
                    Singleton<Logic.Fight.Scene>.Instance.SelectedTarget = Singleton<Logic.Fight.Scene>.Instance.Unit(id);
                }
            }
        }
    }
}
