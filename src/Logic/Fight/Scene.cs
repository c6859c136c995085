/*
 * Tracks the units and world entities of the current space on the client and keeps them in step
 * with server traps. Init clears all state, registers the space handlers on the role channel and
 * sends the enter request. The enter response then builds the main role and names the scene.
 * Visible traps build Role, Npc or Monster entities from cached roles into the created-unit table,
 * and Portal, Item or Trap entities into the entity set with an immediate create event; invisible
 * and exit traps take them down again. Every built entity's id is also handed to the unit
 * unloader, which is moved with the main role's position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Herm;
using ProtoBuf;
using Lannono.Logic.Culture;
using Lannono.Net;
using Lannono.DataMgr;
using Lannono.Base;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Utils = Lannono.View.Base.Utils;



namespace Lannono.Logic.Fight
{
    public class Scene : Singleton<Scene>
    {
        public MainRole MainRole { get; set; }
        public UnitCreateContext MainRoleCtx { get; private set; }

        /// <summary>
        /// Units with a live view, keyed by id. SelectedTarget and every lookup here go through
        /// this table, and an exited unit stays in it until its body timer runs.
        /// </summary>
        private Dictionary<ulong, Unit> _units;
        /// <summary>
        /// Raw backing field; reading it directly skips the check that the unit is still in _units.
        /// </summary>
        public Unit _selectedTarget;

        public int Id { get; private set; }
        public bool SceneTransitioning { get; set; }
        public Unit SelectedTarget
        {
            // Yields the stored target only while its id is still in _units, so a destroyed unit
            // reads as null even though the field still holds it.
            get
            {
                Unit unit = null;
                if (_selectedTarget != null && _units.ContainsKey(_selectedTarget.Id))
                {
                    unit = _selectedTarget;
                }
                return unit;
            }
            // Setting the main role is ignored outright. Otherwise a change fires unselected for
            // the old target and then selected for the new one, each as a broadcast and again
            // keyed by the unit's id. Assigning the same unit again fires nothing.
            set
            {
                if (value != MainRole)
                {
                    if (_selectedTarget != value)
                    {
                        if (_selectedTarget != null)
                        {
                            EvtDispatcher.Dispatch(EventID.Unitunselected, _selectedTarget);
                            EvtDispatcher.Dispatch(EventID.Unitunselected, _selectedTarget, _selectedTarget.Id);
                        }

                        if (value != null)
                        {
                            EvtDispatcher.Dispatch(EventID.Unitselected, value);
                            EvtDispatcher.Dispatch(EventID.Unitselected, value, value.Id);
                        }
                    }

                    _selectedTarget = value;
                }
            }
        }

        private Channel _channel;
        /// <summary>
        /// Ids of Portal, Item and Trap entities; these exist only as views created through events,
        /// so they are removed through Destroyentity events by id.
        /// </summary>
        private HashSet<ulong> _entitys = new HashSet<ulong>();
        private UnitUnloader _unitUnloader = new UnitUnloader();
        /// <summary>
        /// Role, Npc and Monster entities built from visible traps, by id. An exit removes the id
        /// here while the unit may stay in _units as a body.
        /// </summary>
        private Dictionary<ulong, Unit> _createdUnits = new Dictionary<ulong, Unit>();
        /// <summary>
        /// Handlers are registered once for the singleton's lifetime; a relogin wipes all state
        /// through ClearData.
        /// </summary>
        public Scene()
        {
            _units = new Dictionary<ulong, Unit>();
            EvtDispatcher.Register(EventID.RefreshAvatar, OnRefreshAvatar);
            EvtDispatcher.Register(EventID.Sceneechangeover, OnSceneChangeOver);
            EvtDispatcher.Register(EventID.Loginrelogin, OnLoginReLogin);
        }

        private void OnSceneChangeOver(object obj)
        {
            // The event carries a bool. The enter response sets the same flag to true before
            // dispatching Toscene, and a later change-over event sets it to whatever it carries.
            SceneTransitioning = (bool)obj;
        }

        private void OnLoginReLogin(object obj)
        {
            ClearData();
        }

        /// <summary>
        /// Destroys every unit view and created unit, empties the unloader and dispatches a destroy
        /// for each entity id before the set is cleared. A unit held in both tables is destroyed by
        /// both loops.
        /// </summary>
        private void ClearData()
        {
            MainRole = null;
            _selectedTarget = null;
            foreach (var t in _units.Values)
            {
                t.DestroySelf();
            }
            _units.Clear();
            foreach (var kv in _createdUnits)
            {
                kv.Value.DestroySelf();
            }
            _createdUnits.Clear();

            _unitUnloader.ClearUnit();
            foreach (var entityId in _entitys)
            {
                EvtDispatcher.Dispatch(EventID.Destroyentity, entityId);
            }
            _entitys.Clear();
        }

        /// <summary>
        /// Takes the channel from RoleHash, resets state and registers the handlers before sending
        /// the enter request, so the response finds them in place. Id here is provisional until the
        /// response replaces it.
        /// </summary>
        public void Init(int sceneId = 0)
        {
            Id = sceneId;
            _channel = RoleHash.Channel;
            ClearData();
            _channel.Register(MsgID.SpaceEnterRes, OnSpaceEnterRes);
            _channel.Register(MsgID.SpaceExitTrap, OnSpaceExitTrap);
            _channel.Register(MsgID.SpaceVisibleTrap, OnSpaceVisibleTrap);
            _channel.Register(MsgID.SpaceInvisibleTrap, OnSpaceInvisibleTrap);

            _channel.Register(MsgID.FightRoleKillTrap, OnFightRoleKillTrap);

            SpaceEnterReq();
        }

        public void AddUnit(Unit unit)
        {
            // Overwrites any unit already stored under the same id.
            _units[unit.Id] = unit;
        }

        /// <summary>
        /// Returns null when the id is unknown.
        /// </summary>
        public Unit Unit(ulong id)
        {
            Unit unit = null;
            if (_units.ContainsKey(id))
            {
                unit = _units[id];
            }
            return unit;
        }

        public ICollection<Unit> Units()
        {
            // Returns the dictionary's live value collection rather than a copy, so adding or
            // removing units while iterating it throws.
            return _units.Values;
        }

        /// <summary>
        /// Drops the entry without destroying the unit, for a view that is already going away;
        /// DestroyUnit below does both.
        /// </summary>
        public void OnDestroyViewUnit(ulong id)
        {
            _units.Remove(id);
        }

        public void DestroyUnit(ulong id)
        {
            Unit unit = Unit(id);
            if (unit != null)
            {
                _units.Remove(id);
                unit.DestroySelf();
            }
        }

        public void MainRoleMove(Vector3 pos)
        {
            // Forwards the main role's position to the unloader that holds every tracked id with
            // its spawn position.
            _unitUnloader.Move(pos);
        }

        private void SpaceEnterReq()
        {
            _channel.Send(MsgID.SpaceEnterReq);
        }

        private void OnSpaceEnterRes(MsgBody mb, int extId)
        {
            // A second response is ignored once a main role exists; only ClearData resets MainRole
            // to null.
            if (MainRole != null)
                return;

            var res = Extensible.GetValue<SpaceEnterRes>(mb, extId);
            MainRole roleUnit = new MainRole(RoleHash.MainRole);
            SpaceInfo spaceInfo = res.space_info;
            Vector3 position = Utils.GenVector3(spaceInfo.pos);
            MainRoleCtx = new UnitCreateContext(roleUnit, position, spaceInfo.angle);
            // Id becomes Utils.HighInt of the space id, replacing the value Init set.
            Id = Utils.HighInt(spaceInfo.id);
            roleUnit.EnterScene(Id);
            _unitUnloader.SceneId(Id, 4, 4);

            SceneData sceneData = DataMgr.Wrapper.SceneHash.GetUnit(Id);
            // Marks the transition as running before the scene name is dispatched.
            SceneTransitioning = true;
            EvtDispatcher.Dispatch(EventID.Toscene, DataMgr.Wrapper.Language.GetStr(sceneData.name));
        }

        /// <summary>
        /// Only sends the message; the caller decides when entering is complete.
        /// </summary>
        public void SpaceEnterCompletely()
        {
            _channel.Send(MsgID.SpaceEnterCompletely);
        }

        private void OnSpaceExitTrap(MsgBody mb, int extId)
        {
            var trap = Extensible.GetValue<SpaceExitTrap>(mb, extId);
            ulong RoleId = trap.role_id;
            // The main role's own exit is ignored.
            if (trap.role_id != MainRole.Id)
            {
                Unit unit = Unit(RoleId);
                if (unit != null)
                {
                    if (SelectedTarget != null && SelectedTarget.Id == RoleId)
                    {
                        SelectedTarget = null;
                    }

                    // Hp is set to zero so the unit stays as a body; it is destroyed only when the
                    // timer fires.
                    unit.Attr[AttrType.Hp] = 0;
                    // The delay comes from the misc table entry body_refresh_time.
                    int homeChangeTime = DataMgr.Wrapper.MiscHash.GetUnit("body_refresh_time").value;
                    // Destroys the body only while it is still the unit of that id: one that
                    // comes back into view by then has taken its place.
                    Helper.TimerHeap.CreateTimer(homeChangeTime, delegate(object p) { if (Unit(RoleId) == unit) DestroyUnit(RoleId); }, null);
                }
                else if (_createdUnits.ContainsKey(RoleId))
                {
                    _createdUnits[RoleId].DestroySelf();
                }

                // Whatever the unit table held, the id then leaves the entity set, the created
                // table and the unloader.
                if (_entitys.Contains(RoleId))
                {
                    EvtDispatcher.Dispatch(EventID.Destroyentity, RoleId);
                    _entitys.Remove(RoleId);
                }
                DestroyCreatedUnit(RoleId);
                _unitUnloader.RemoveUnit(RoleId);
            }
        }

        private void OnSpaceVisibleTrap(MsgBody mb, int extId)
        {
            var trap = Extensible.GetValue<SpaceVisibleTrap>(mb, extId);
            List<VisibleInfo> infos = trap.visible_infos;
            foreach (var info in infos)
            {
                ulong eid = info.id;
                // The body an exit left (a unit no longer created) goes at once for the unit that
                // comes back, which keeps its cached role.
                if (_units.ContainsKey(eid) && !_createdUnits.ContainsKey(eid) && eid != MainRole.Id)
                {
                    Lannono.Logic.Culture.Role back = RoleHash.Get(eid, false);
                    DestroyUnit(eid);
                    if (back != null)
                        RoleHash.Roles.Insert(eid, back);
                }
                // An id still tracked anywhere is treated as a duplicate and skipped, so repeated
                // visible traps build each entity once.
                if (_unitUnloader.ContainsUnit(eid) || _units.ContainsKey(eid) || _entitys.Contains(eid) || _createdUnits.ContainsKey(eid))
                    continue;

                bool hasView = false;

                Entity entity = null;
                Vector3 pos = Utils.GenVector3(info.pos);
                // Buffs are applied for every entry that reaches this point, whether or not an
                // entity is built below.
                foreach (var buffInfo in info.buffs)
                {
                    FightBuffAddTrap buffTrap = new FightBuffAddTrap();
                    buffTrap.buff = buffInfo;
                    BuffMgr.Instance.FightBuffAdd(buffTrap, info.id);
                }
                // Role, Npc and Monster entities need a cached unit; without one they get no
                // entity and are skipped.
                Lannono.Logic.Culture.Unit unit = RoleHash.Get(eid);
                SpaceEntityType eType = (SpaceEntityType)info.entity_type;
                if (unit != null)
                {
                    // The trap's group color is set on the cached unit for any type that has one.
                    unit.GroupColor = info.group_color;
                    if (eType == SpaceEntityType.Role)
                    {
                        (unit as Lannono.Logic.Culture.Role).EquipBar.SyncWareEquips(info.equip_pos_ids);
                        entity = new Role(unit);
                        hasView = true;
                    }
                    else if (eType == SpaceEntityType.Npc)
                    {
                        entity = new Npc(unit);
                        hasView = true;
                    }
                    else if (eType == SpaceEntityType.Monster)
                    {
                        entity = new Monster(unit);
                        hasView = true;
                    }

                }


                // Portal, Item and Trap never use the cached unit: a fresh one is built from the
                // id with entity_val as its classes, the id joins _entitys and a Createentity
                // event goes out at once. Role, Npc and Monster get no event here.
                switch (eType)
                {
                    case SpaceEntityType.Portal:
                    case SpaceEntityType.Item:
                    case SpaceEntityType.Trap:
                        _entitys.Add(eid);
                        unit = new Lannono.Logic.Culture.Unit();
                        Lannono.Proto.Com.RoleInfo nunitInfo = new Lannono.Proto.Com.RoleInfo();
                        nunitInfo.id = eid;
                        nunitInfo.classes = info.entity_val;
                        unit.RoleInfo = nunitInfo;
                        if (eType == SpaceEntityType.Portal)
                            entity = new Portal(unit);
                        else if (eType == SpaceEntityType.Item)
                            entity = new DropItem(unit);
                        else if (eType == SpaceEntityType.Trap)
                            entity = new Trap(unit, info.src_unit_id);
                        UnitCreateContext ctx = new UnitCreateContext(entity, pos, info.angle);
                        EvtDispatcher.Dispatch(EventID.Createentity, ctx);
                        break;
                    default:
                        break;
                }

                // If the type matched no branch, entity is still null here and the entry is skipped.
                if (entity == null)
                    continue;
                // The create angle and position are stored on every entity that was built.
                entity.AngleOfCreate = info.angle;
                entity.PositionOfCreate = pos;

                // Only Role, Npc and Monster set hasView, so only they enter _createdUnits. Add
                // cannot meet an existing id here, because the duplicate check above already
                // skipped any id in _createdUnits.
                if (hasView)
                    _createdUnits.Add(info.id, entity as Unit);

                // Each built entity is registered with the unloader at its spawn position.
                _unitUnloader.AddUnit(info.id, pos);
            }
        }

        /// <summary>
        /// Returns the live table itself, so changes made by the caller affect the scene.
        /// </summary>
        public Dictionary<ulong, Unit> CreatedIDs()
        {
            return _createdUnits;
        }

        private void OnSpaceInvisibleTrap(MsgBody mb, int extId)
        {
            var trap = Extensible.GetValue<SpaceInvisibleTrap>(mb, extId);
            List<ulong> eids = trap.role_ids;

            foreach (var eid in eids)
            {
                // Unlike an exit, a unit leaving view is destroyed at once, with no body left
                // behind.
                if (eid == MainRole.Id)
                    continue;

                Unit unit = Unit(eid);
                if (unit != null)
                {
                    if (SelectedTarget != null && SelectedTarget.Id == eid)
                    {
                        SelectedTarget = null;
                    }
                    unit.Attr[AttrType.Hp] = 0;
                    DestroyUnit(eid);
                }
                else if (_createdUnits.ContainsKey(eid))
                {
                    _createdUnits[eid].DestroySelf();
                }

                if (_entitys.Contains(eid))
                {
                    EvtDispatcher.Dispatch(EventID.Destroyentity, eid);
                    _entitys.Remove(eid);
                }
                DestroyCreatedUnit(eid);
                _unitUnloader.RemoveUnit(eid);
            }
        }


        private void DestroyCreatedUnit(ulong id)
        {
            if (_createdUnits.ContainsKey(id))
                _createdUnits.Remove(id);
        }

        /// <summary>
        /// Forwards the decoded kill trap unchanged to listeners of FightUnitKilled.
        /// </summary>
        private void OnFightRoleKillTrap(MsgBody mb, int extId)
        {
            FightRoleKillTrap trap = Extensible.GetValue<FightRoleKillTrap>(mb, extId);
            EvtDispatcher.Dispatch(EventID.FightUnitKilled, trap);
        }
        /// <summary>
        /// Rebuilds a unit's view: the entity is destroyed by id and recreated at the unit's
        /// current position and angle. Unknown ids are ignored.
        /// </summary>
        private void OnRefreshAvatar(object param)
        {
            ulong id = (ulong)param;
            Unit unit = Unit(id);
            if (unit != null)
            {
                EvtDispatcher.Dispatch(EventID.Destroyentity, id);
                UnitCreateContext ctx = new UnitCreateContext(unit, unit.Position, unit.Angle, false);
                EvtDispatcher.Dispatch(EventID.Createentity, ctx);
            }
        }

        /// <summary>
        /// Returns the first unit whose DataId matches, in dictionary order, or null. It searches
        /// all units, not only NPCs.
        /// </summary>
        public Unit NPC(int dataId)
        {
            foreach (Unit unit in _units.Values)
            {
                if (dataId == unit.DataId)
                    return unit;
            }
            return null;
        }

        /// <summary>
        /// Casts a ray downward from 5 above the position, for up to 1000, against the terrain
        /// mask. For a position at y 10 the ray starts at y 15, and a terrain hit at y 8 returns 8
        /// and sets isWalkable. A miss returns 0 with isWalkable false; height stays 0, so it adds
        /// nothing.
        /// </summary>
        public float CameraHeight(Vector3 position, out bool isWalkable)
        {
            float foundHeight = 0f;
            float height = 0f;
            isWalkable = false;
            Ray ray = new Ray(new Vector3(position.x, (position + Vector3.up * 5f).y, position.z), Vector3.down);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 1000f, LayerName.TerrainMask))
            {
                foundHeight = hit.point.y + height;
                isWalkable = true;
            }
            return foundHeight;
        }

        /// <summary>
        /// Tries the terrain raycast first and falls back to the nearest NavMesh point within 1000
        /// in any area. A terrain hit at exactly y 0 reads as a miss and also falls through to the
        /// NavMesh.
        /// </summary>
        public float Height(Vector3 position, out bool isWalkable)
        {
            float foundHeight = 0f;
            foundHeight = CameraHeight(position, out isWalkable);
            if (foundHeight != 0)
            {
                return foundHeight;
            }
            isWalkable = false;
            UnityEngine.AI.NavMeshHit hit;
            if (UnityEngine.AI.NavMesh.SamplePosition(position, out hit, 1000f, -1))
            {
                foundHeight = hit.position.y;
                isWalkable = true;
            }
            return foundHeight;
        }

        public class CreateDeleteTime
        {
            public string CreateTime = "";
            public string DeleteTime = "";
            public string Tips = "";
        }
    }
}
