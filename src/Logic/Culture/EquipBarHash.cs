/*
 * Keeps the set of items a role is wearing, keyed by equip id, plus a per-wear-position map of
 * data id and level used to show worn and mounted items. Server messages registered in the
 * constructor rebuild or patch these two stores and then raise display and wear events through
 * EvtDispatcher. Entries must be in this hash before AddShowEquipDataIds runs, since it only
 * records items it can find here. Query methods scan the worn entries to pick a slot to wear into,
 * find what to compare against, or report the body item. Request methods only send messages; local
 * state changes when the matching server reply arrives.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Herm;
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace Lannono.Logic.Culture
{
    public class EquipBarHash : IObjHash<ulong, EquipGridInfo>
    {
        /// <summary>
        /// Item store for this role, used to turn a worn entry's equip id into its Equip and equip
        /// data.
        /// </summary>
        private EquipHash _equips;

        public ulong RoleId { get; private set; }

        /// <summary>
        /// Grid list from the last full view reply; OnEquipGridsTrap and OnEquipGridTrap do not
        /// update it.
        /// </summary>
        public List<EquipGridInfo> EquipGridInfos;

        /// <summary>
        /// Display data per wear position: data_id is the item's data id and count holds a level,
        /// not a quantity.
        /// </summary>
        private Dictionary<Hades.Proto.CS.EquipWearPos, DataIdCount> _mountEquipDataIds = new Dictionary<Hades.Proto.CS.EquipWearPos, DataIdCount>();

        /// <summary>
        /// Registers the four equip message handlers for roleId on the shared role channel and the
        /// upgrade event for this role; the finalizer removes only the upgrade event.
        /// </summary>
        public EquipBarHash(ulong roleId, EquipHash equips)
        {
            RoleId = roleId;
            _equips = equips;
            Channel = RoleHash.Channel;
            Channel.Register(roleId, (int)Hades.Proto.CS.MsgEquip.EquipGridsTrap, OnEquipGridsTrap);
            Channel.Register(roleId, (int)Hades.Proto.CS.MsgEquip.EquipGridTrap, OnEquipGridTrap);
            Channel.Register(roleId, (int)Hades.Proto.CS.MsgEquip.EquipViewOtherRes, OnEquipViewOtherRes);
            Channel.Register(roleId, (int)Hades.Proto.CS.MsgEquip.EquipPosLevelTrap, OnEquipPosLevelTrap);
            EvtDispatcher.Register(Hades.EventMsgIds.COMMON_EQUIP_UPGRADE, OnEquipUpgrade, roleId);
            EquipGridInfos = new List<EquipGridInfo>();
        }

        ~EquipBarHash()
        {
            EvtDispatcher.Remove(Hades.EventMsgIds.COMMON_EQUIP_UPGRADE, OnEquipUpgrade, RoleId);
        }

        /// <summary>
        /// The event payload must be a boxed ulong, or the cast throws. An event is raised only
        /// when the upgraded item is in _equips and is worn here; upgrades of other items are
        /// ignored.
        /// </summary>
        private void OnEquipUpgrade(object obj)
        {
            ulong equipId = (ulong)obj;
            //有可能是强化其他人的装备
            if (AddShowEquipDataIds(_equips.Get(equipId, false)))
            {
                EvtDispatcher.Dispatch(Hades.EventMsgIds.EQUIP_SHOW_UPDATE, equipId, RoleId);
            }
        }

        /// <summary>
        /// On wear the position entry is created or overwritten; on unwear it is removed if
        /// present. Non-body positions raise a show event and return early, so only the body
        /// position, or an unwear for a position not in the map, reaches the clothes update.
        /// </summary>
        private void OnEquipPosLevelTrap(MsgBody mb, int exId)
        {
            Hades.Proto.CS.EquipPosLevelTrap trap = mb.GetValue<Hades.Proto.CS.EquipPosLevelTrap>(exId);
            Hades.Proto.CS.EquipWearPos pos = (Hades.Proto.CS.EquipWearPos)trap.equip_pos_id.pos;
            if (trap.wear)
            {
                if (!_mountEquipDataIds.ContainsKey(pos))
                {
                    _mountEquipDataIds.Add(pos, new DataIdCount());
                }
                _mountEquipDataIds[pos].data_id = trap.equip_pos_id.data_id;
                _mountEquipDataIds[pos].count = trap.equip_pos_id.level;
                if (pos != Hades.Proto.CS.EquipWearPos.BODY)
                {
                    EvtDispatcher.Dispatch(Hades.EventMsgIds.EQUIP_SHOW_ADD, pos, RoleId);
                    return;
                }

            }
            else
            {
                if (_mountEquipDataIds.ContainsKey(pos))
                {
                    _mountEquipDataIds.Remove(pos);
                    if (pos != Hades.Proto.CS.EquipWearPos.BODY)
                    {
                        EvtDispatcher.Dispatch(Hades.EventMsgIds.EQUIP_SHOW_REMOVE, trap.equip_pos_id, RoleId);
                        return;
                    }
                }
            }
            EvtDispatcher.Dispatch(Hades.EventMsgIds.EQUIP_CLOTHES_UPDATE, RoleId);
        }

        /// <summary>
        /// When the role is known, its item store is rebuilt from the reply and this hash's worn
        /// entries are replaced by the reply's grids. EquipGridInfos is replaced even when the role
        /// is not found.
        /// </summary>
        private void OnEquipViewOtherRes(MsgBody mb, int exId)
        {
            Hades.Proto.CS.EquipViewOtherRes evor = mb.GetValue<Hades.Proto.CS.EquipViewOtherRes>(exId);
            Role role = RoleHash.Get(evor.role_id, false);
            if (role != null)
            {
                role.Equips.Clear();
                foreach (Hades.Proto.CS.EquipTrap tp in evor.Equips)
                {
                    Equip equip = role.Equips.Create(tp.info.item_info.id);
                    equip.ItemInfo = tp.info.item_info;
                    equip.EquipSpecInfo = tp.info.equip_spec_info;
                    equip.BaseAttrs = tp.base_attrs;
                    equip.StrengthAttrs = tp.strength_attrs;
                    equip.RefineAttrs = tp.refine_attrs;
                }
                Clear();
                foreach (EquipGridInfo info in evor.grid_infos)
                {
                    Insert(info.equip_id, info);
                }
            }
            EquipGridInfos = evor.grid_infos;
        }

        /// <summary>
        /// A full resync: the worn entries are cleared and refilled, but the show map is not
        /// cleared, so positions are only added or overwritten. Each Insert comes before
        /// AddShowEquipDataIds for that grid because that method looks the item up in this hash.
        /// </summary>
        public void OnEquipGridsTrap(MsgBody mb, int extId)
        {
            Hades.Proto.CS.EquipGridsTrap egt = mb.GetValue<Hades.Proto.CS.EquipGridsTrap>(extId);
            Clear();
            foreach (EquipGridInfo info in egt.grid_infos)
            {
                Insert(info.equip_id, info);
                Equip equip = _equips.Get(info.equip_id, false);
                AddShowEquipDataIds(equip);
            }
        }

        /// <summary>
        /// Handles one slot change, where a wear_pos of 0 means the item was taken off. The
        /// show-remove check runs before the entry is destroyed. Wearing an item that already has
        /// an entry changes nothing here except the events raised further down.
        /// </summary>
        public void OnEquipGridTrap(MsgBody mb, int extId)
        {
            Hades.Proto.CS.EquipGridTrap egt = mb.GetValue<Hades.Proto.CS.EquipGridTrap>(extId);
            EquipGridInfo oldInfo = Get(egt.grid_info.equip_id, false);
            if (egt.grid_info.wear_pos == 0 && IsMountPart(egt))
            {
                EvtDispatcher.Dispatch(Hades.EventMsgIds.EQUIP_SHOW_REMOVE, egt, RoleId);
            }
            // 脱装备
            if (egt.grid_info.wear_pos == 0)
            {
                // An unwear for an item with no entry changes no state, but the events below are
                // still raised.
                if (oldInfo != null)
                {
                    // 已拥有的装备
                    Equip oldEquip = _equips.Get(egt.grid_info.equip_id, true);
                    oldEquip.GetEquipData();
                    // The show entry is removed by the old position, because the incoming grid's
                    // position is 0.
                    _mountEquipDataIds.Remove((Hades.Proto.CS.EquipWearPos)oldInfo.wear_pos);
                    Destroy(egt.grid_info.equip_id);
                }
            }
            // 穿戴
            else
            {
                // Only the first entry already at the target position is displaced. Its unwear
                // event is raised for every role, unlike the main-role events at the end.
                if (oldInfo == null)
                {
                    // 卸掉原装备
                    foreach (EquipGridInfo info in GetValues())
                    {
                        if (info.wear_pos == egt.grid_info.wear_pos)
                        {
                            Destroy(info.equip_id);
                            EvtDispatcher.Dispatch(Hades.EventMsgIds.ROLE_EQUIP_UNWEAR, info.equip_id, 0UL);
                            break;
                        }
                    }
                    // 新增
                    Insert(egt.grid_info.equip_id, egt.grid_info);
                    Equip equip = _equips.Get(egt.grid_info.equip_id, true);
                    AddShowEquipDataIds(equip);
                }
            }
            // The clothes event is raised when either the old or the new position is the body
            // position, covering both taking off and putting on body items.
            if ((oldInfo != null && oldInfo.wear_pos == (int)Hades.Proto.CS.EquipWearPos.BODY) || egt.grid_info.wear_pos == (int)Hades.Proto.CS.EquipWearPos.BODY)
            {
                EvtDispatcher.Dispatch(Hades.EventMsgIds.EQUIP_CLOTHES_UPDATE, _equips.RoleId);
            }
            if (egt.grid_info.wear_pos != 0 && IsMountPart(egt))
            {
                EvtDispatcher.Dispatch(Hades.EventMsgIds.EQUIP_SHOW_ADD, (Hades.Proto.CS.EquipWearPos)egt.grid_info.wear_pos, RoleId);
            }
            if (egt.grid_info.wear_pos == 0 && RoleId == Helper.MainRole.Id)
            {
                EvtDispatcher.Dispatch(Hades.EventMsgIds.ROLE_EQUIP_UNWEAR, egt.grid_info.equip_id, 0UL);
            }
            if (egt.grid_info.wear_pos != 0 && RoleId == Helper.MainRole.Id)
            {
                EvtDispatcher.Dispatch(Hades.EventMsgIds.ROLE_EQUIP_WEAR, egt.grid_info.equip_id, 0UL);
            }
        }

        /// <summary>
        /// Replaces the whole show map from a list of position levels; a position listed twice
        /// makes Dictionary.Add throw.
        /// </summary>
        public void SyncWareEquips(List<EquipPosLevel> dataIds)
        {
            _mountEquipDataIds.Clear();
            for (int i = 0; i < dataIds.Count; i++)
            {
                Hades.Proto.CS.EquipWearPos pos = (Hades.Proto.CS.EquipWearPos)dataIds[i].pos;
                DataIdCount dataIdCount = new DataIdCount();
                dataIdCount.data_id = dataIds[i].data_id;
                dataIdCount.count = dataIds[i].level;
                _mountEquipDataIds.Add(pos, dataIdCount);
            }
        }

        /// <summary>
        /// Returns null when nothing is recorded for the position.
        /// </summary>
        public DataIdCount GetShowEquipDataIdCount(Hades.Proto.CS.EquipWearPos ewp)
        {
            if (_mountEquipDataIds.ContainsKey(ewp))
            {
                return _mountEquipDataIds[ewp];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the live map, not a copy, so a caller's changes alter this object's state.
        /// </summary>
        public Dictionary<Hades.Proto.CS.EquipWearPos, DataIdCount> WearEquips()
        {
            return _mountEquipDataIds;
        }

        /// <summary>
        /// Records an item only if it is both found and worn here, and its equip data has a nonzero
        /// mount or a first wear part of 4. The level stored is the highest refine level, starting
        /// from 0. For refine levels 3, 7 and 5 it stores 7, and with no refine infos it stores 0.
        /// Returns true whether the position is new or overwritten.
        /// </summary>
        private bool AddShowEquipDataIds(Equip equip)
        {
            EquipGridInfo info = equip != null ? Get(equip.ItemInfo.id, false) : null;
            if (equip != null && info != null)
            {
                if (equip.GetEquipData().mount != 0 || equip.GetEquipData().wear_part[0] == 4)
                {
                    Hades.Proto.CS.EquipWearPos ewp = (Hades.Proto.CS.EquipWearPos)info.wear_pos;
                    int level = 0;
                    for (int i = 0; i < equip.EquipSpecInfo.refine_infos.Count; i++)
                    {
                        RefineInfo rInfo = equip.EquipSpecInfo.refine_infos[i];
                        if (rInfo.level > level)
                        {
                            level = rInfo.level;
                        }
                    }
                    DataIdCount idCount = new DataIdCount();
                    idCount.data_id = equip.GetEquipData().id;
                    idCount.count = level;
                    if (!_mountEquipDataIds.ContainsKey(ewp))
                    {
                        _mountEquipDataIds.Add(ewp, idCount);
                        return true;
                    }
                    else
                    {
                        _mountEquipDataIds[ewp] = idCount;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first worn item at the position, or null when none is worn there.
        /// </summary>
        public Equip GetCultureEquip(Hades.Proto.CS.EquipWearPos pos)
        {
            Equip re = null;
            foreach (EquipGridInfo info in GetValues())
            {
                if (info.wear_pos == (int)pos)
                {
                    re = _equips.Get(info.equip_id, true);
                    break;
                }
            }
            return re;
        }

        /// <summary>
        /// Inclusive range: positions 19 through 24.
        /// </summary>
        public static bool IsValidAmuletPos(int nPos)
        {
            return nPos >= 19 && nPos <= 24;
        }

        /// <summary>
        /// Accepts 1 through 26.
        /// </summary>
        public static bool IsValidEquipPos(int nPos)
        {
            return nPos > 0 && nPos < 27;
        }

        /// <summary>
        /// Leaves 1 through 18, 25 and 26.
        /// </summary>
        public static bool IsValidEquipPosExcludeAmulet(int nPos)
        {
            return IsValidEquipPos(nPos) && !IsValidAmuletPos(nPos);
        }

        /// <summary>
        /// Picks, among the item's wear parts, the slot whose worn item has the lowest level
        /// strictly below this item's level. An empty slot counts as level 0. For an item of level
        /// 50 with parts 19 and 20, where 19 holds level 40 and 20 is empty, it picks 19, then 20,
        /// and returns 20. Returns 0 when no slot is worse. For an amulet it also returns the
        /// position found so far as soon as a part already holds the same data id.
        /// </summary>
        public int GetPowerUpWearPos(ulong id)
        {
            int pos = 0;
            Equip equip = _equips.Get(id, false);
            if (equip == null)
            {
                return pos;
            }
            int target_power = equip.GetEquipData().level;
            foreach (int wear_pos in equip.GetEquipData().wear_part)
            {
                ulong wear_id = GetWearedIDByPos(wear_pos);
                Equip cmp_equip = _equips.Get(wear_id, false);
                if (cmp_equip != null && equip.GetData(true).classify == (int)Hades.Proto.CS.EquipClassify.AMULET &&
                    equip.GetData(true).id == cmp_equip.GetData(true).id)
                {
                    return pos;
                }
                int cmp_power = cmp_equip != null ? cmp_equip.GetEquipData().level : 0;
                if (cmp_power < target_power)
                {
                    target_power = cmp_power;
                    pos = wear_pos;
                }
            }
            return pos;
        }

        /// <summary>
        /// Order of choice: the first empty wear part in the item's own order, then the first worn
        /// entry in one of its parts with a lower level, then the item's first wear part.
        /// </summary>
        public int GetFreeWearPos(ulong id)
        {
            Equip equip = _equips.Get(id, false);
            if (equip == null)
            {
                return 0;
            }
            List<int> wear_parts = equip.GetEquipData().wear_part;
            foreach (int wear_pos in wear_parts)
            {
                if (GetWearedIDByPos(wear_pos) == 0)
                {
                    return wear_pos;
                }
            }
            foreach (EquipGridInfo info in GetValues())
            {
                if (wear_parts.Contains(info.wear_pos) && _equips.Get(info.equip_id, false).GetEquipData().level < equip.GetEquipData().level)
                {
                    return info.wear_pos;
                }
            }
            return wear_parts[0];
        }

        /// <summary>
        /// The id is treated as an owned item id if _equips has it; otherwise it is cast to int and
        /// looked up as a data id. Returns the first item worn in any of that data's wear parts, or
        /// 0.
        /// </summary>
        public ulong GetCompareId(ulong id)
        {
            EquipData eq = _equips.Gets().ContainsKey(id) ? _equips.Get(id, true).GetEquipData() : DataMgr.Wrapper.EquipHash.GetUnit((int)id, false);
            if (eq == null)
            {
                return 0;
            }
            foreach (int wear_pos in eq.wear_part)
            {
                ulong wear_id = GetWearedIDByPos(wear_pos);
                if (wear_id != 0)
                {
                    return wear_id;
                }
            }
            return 0;
        }

        /// <summary>
        /// Linear scan returning the first match; 0 means nothing is worn at the position.
        /// </summary>
        public ulong GetWearedIDByPos(int pos)
        {
            foreach (EquipGridInfo info in GetValues())
            {
                if (pos == info.wear_pos)
                {
                    return info.equip_id;
                }
            }
            return 0;
        }


        /// <summary>
        /// Prefers the data id of the item worn at the body position. Otherwise it falls back to
        /// the first show-map entry whose data's first wear part is 4, in dictionary order. Returns
        /// 0 when neither exists.
        /// </summary>
        public int Clothes()
        {
            foreach (EquipGridInfo info in GetValues())
            {
                if (info.wear_pos == (int)Hades.Proto.CS.EquipWearPos.BODY)
                {
                    return _equips.Get(info.equip_id, true).ItemInfo.data_id;
                }
            }
            foreach (KeyValuePair<Hades.Proto.CS.EquipWearPos, DataIdCount> pair in _mountEquipDataIds)
            {
                if (DataMgr.Wrapper.EquipHash.GetUnit(pair.Value.data_id, true).wear_part[0] == 4)
                {
                    return pair.Value.data_id;
                }
            }
            return 0;
        }

        public bool IsWearing(ulong uId)
        {
            return Get(uId, false) != null;
        }

        /// <summary>
        /// Maps each nonzero mount id to the model of the first worn item that has it; later items
        /// with the same mount are skipped.
        /// </summary>
        public Dictionary<int, string> GetMountParts()
        {
            Dictionary<int, string> mount = new Dictionary<int, string>();
            foreach (EquipGridInfo info in GetValues())
            {
                EquipData eq = _equips.Get(info.equip_id, true).GetEquipData();
                if (eq != null)
                {
                    int mount_id = eq.mount;
                    if (mount_id != 0 && !mount.ContainsKey(eq.mount))
                    {
                        mount.Add(eq.mount, eq.model);
                    }
                }
            }
            return mount;
        }

        /// <summary>
        /// Looks the item up through the role registry rather than _equips; false when the item is
        /// not found there or its mount is 0.
        /// </summary>
        private bool IsMountPart(Hades.Proto.CS.EquipGridTrap egt)
        {
            Equip equip = RoleHash.Get(RoleId, true).Equips.Get(egt.grid_info.equip_id, true);
            if (equip == null)
            {
                return false;
            }
            return equip.GetEquipData().mount != 0 ? true : false;
        }

        /// <summary>
        /// An id of 0 sends nothing. The worn state changes only when the server answers with a
        /// grid message.
        /// </summary>
        public void WearEquipReq(ulong ulItemId, int iWearPos)
        {
            if (ulItemId == 0)
            {
                return;
            }
            Hades.Proto.CS.EquipWearReq req = new Hades.Proto.CS.EquipWearReq();
            req.equip_id = ulItemId;
            req.wear_pos = iWearPos;
            Channel.Send((int)Hades.Proto.CS.MsgEquip.EquipWearReq, req);
        }

        /// <summary>
        /// Sends while waiting for the view reply id, which OnEquipViewOtherRes handles.
        /// </summary>
        public void ReqViewOtherRole(ulong id)
        {
            Hades.Proto.CS.EquipViewOtherReq req = new Hades.Proto.CS.EquipViewOtherReq();
            req.role_id = id;
            Channel.NeedWaitSend((int)Hades.Proto.CS.MsgEquip.EquipViewOtherReq, req, (int)Hades.Proto.CS.MsgEquip.EquipViewOtherRes);
        }

        /// <summary>
        /// 装备耐久度一键修理请求
        /// </summary>
        public void EquipDurableFixReq(List<ulong> ids)
        {
            // The id list is cleared before the given ids are appended, so the request carries
            // exactly the ids passed in.
            Hades.Proto.CS.EquipDurableFixReq req = new Hades.Proto.CS.EquipDurableFixReq();
            req.equip_ids.Clear();
            req.equip_ids.AddRange(ids);
            Channel.Send((int)Hades.Proto.CS.MsgEquip.EquipDurableFixReq, req);
        }
    }
}
