// Stand-in for the game server: refining, composing, decomposing and repairing equipment, and another role's equipment.
using System;
using System.Collections.Generic;
using Herm;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;

namespace GameServer
{
    public partial class Server
    {
        private static readonly Lazy<List<RefineUpgradeData>> _refineRows = new Lazy<List<RefineUpgradeData>>(() => ServerData.Read<RefineUpgradeData>("RefineUpgradeHash"));
        private static readonly Lazy<List<RefineDecomposeData>> _refineDecomposeRows = new Lazy<List<RefineDecomposeData>>(() => ServerData.Read<RefineDecomposeData>("RefineDecomposeHash"));
        private static readonly Lazy<List<ItemComposeData>> _composeRows = new Lazy<List<ItemComposeData>>(() => ServerData.Read<ItemComposeData>("ItemComposeHash"));
        private static readonly Lazy<List<DropData>> _dropRows = new Lazy<List<DropData>>(() => ServerData.Read<DropData>("DropHash"));
        private static readonly Lazy<List<EquipDurableData>> _durableRows = new Lazy<List<EquipDurableData>>(() => ServerData.Read<EquipDurableData>("EquipDurableHash"));

        // The refine stone dataId held by the role, whose effect is of the type: its row, else null.
        private static ItemData RefineStone(Role role, int dataId, ItemEffectType type)
        {
            ItemData row;
            if (CountOf(role, dataId) < 1 || !_itemRows.Value.TryGetValue(dataId, out row) || row.effect.type != (int)type)
            {
                return null;
            }
            return row;
        }

        // EquipRefineNewReq -> a refine stone (effect Refine: param the refine, val its level) is taken and adds its
        // RefineUpgradeHash line to the equipment (EquipTrap), then EquipRefineNewRes SMITING_SUCCESS. A stone not
        // held, a refine with no row, or an equipment with all its max_refine_num lines: SMITING_FAIL, nothing taken.
        private void OnEquipRefineNewReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            EquipRefineNewReq req = mb.GetValue<EquipRefineNewReq>(MsgNo.EquipRefineNewReq);
            EquipTrap equip = role.Equips.Find(e => e.info.item_info.id == req.equip_id);
            ItemData stone = RefineStone(role, req.item_data_id, ItemEffectType.Refine);
            EquipRefineNewRes res = new EquipRefineNewRes();
            res.result = SmithingResult.SMITING_FAIL;
            if (equip != null && stone != null && _refineRows.Value.Exists(r => r.id == stone.effect.param && r.level == stone.effect.val) &&
                equip.info.equip_spec_info.refine_infos.Count < _equipRows.Value[equip.info.item_info.data_id].max_refine_num)
            {
                TakeByDataId(session, role, stone.id, 1);
                equip.info.equip_spec_info.refine_infos.Add(new RefineInfo { data_id = stone.effect.param, level = stone.effect.val });
                Send(session, MsgNo.EquipTrap, equip, role.Id);
                res.result = SmithingResult.SMITING_SUCCESS;
            }
            Send(session, MsgNo.EquipRefineNewRes, res);
        }

        // EquipRefineUpgradeReq -> an upgrade stone (effect RefineUpgradeLv, val the level it gives) is taken and the
        // line at index goes to that level, then SMITING_SUCCESS. A stone not held, a level not above the line's,
        // past the equipment's max_refine_level or with no RefineUpgradeHash row: SMITING_FAIL, nothing taken.
        private void OnEquipRefineUpgradeReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            EquipRefineUpgradeReq req = mb.GetValue<EquipRefineUpgradeReq>(MsgNo.EquipRefineUpgradeReq);
            EquipTrap equip = role.Equips.Find(e => e.info.item_info.id == req.equip_id);
            ItemData stone = RefineStone(role, req.item_data_id, ItemEffectType.RefineUpgradeLv);
            EquipRefineUpgradeRes res = new EquipRefineUpgradeRes();
            res.result = SmithingResult.SMITING_FAIL;
            if (equip != null && stone != null && req.index >= 0 && req.index < equip.info.equip_spec_info.refine_infos.Count)
            {
                RefineInfo line = equip.info.equip_spec_info.refine_infos[req.index];
                if (stone.effect.val > line.level && stone.effect.val <= _equipRows.Value[equip.info.item_info.data_id].max_refine_level &&
                    _refineRows.Value.Exists(r => r.id == line.data_id && r.level == stone.effect.val))
                {
                    TakeByDataId(session, role, stone.id, 1);
                    line.level = stone.effect.val;
                    Send(session, MsgNo.EquipTrap, equip, role.Id);
                    res.result = SmithingResult.SMITING_SUCCESS;
                }
            }
            Send(session, MsgNo.EquipRefineUpgradeRes, res);
        }

        // EquipRefineDeleteReq -> a delete stone (effect RefineDel) is taken and the line at index leaves the
        // equipment (EquipTrap), then EquipRefineDeleteRes. A stone not held or no such line: the error, nothing taken.
        private void OnEquipRefineDeleteReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            EquipRefineDeleteReq req = mb.GetValue<EquipRefineDeleteReq>(MsgNo.EquipRefineDeleteReq);
            EquipTrap equip = role.Equips.Find(e => e.info.item_info.id == req.equip_id);
            ItemData stone = RefineStone(role, req.item_data_id, ItemEffectType.RefineDel);
            if (equip == null || stone == null || req.index < 0 || req.index >= equip.info.equip_spec_info.refine_infos.Count)
            {
                Send(session, MsgNo.EquipRefineDeleteRes, null, 0, (int)ErrorCode.ERR_SYSTEM);
                return;
            }
            TakeByDataId(session, role, stone.id, 1);
            equip.info.equip_spec_info.refine_infos.RemoveAt(req.index);
            Send(session, MsgNo.EquipTrap, equip, role.Id);
            Send(session, MsgNo.EquipRefineDeleteRes, null);
        }

        // ItemComposeReq -> count times the recipe's cost items and money are taken and count of its product come into
        // the bag; ItemComposeRes lists the new ids. A recipe the bag or the purse cannot pay is refused: the error
        // status, and no ItemComposeRes.
        private void OnItemComposeReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            ItemComposeReq req = mb.GetValue<ItemComposeReq>(MsgNo.ItemComposeReq);
            ItemComposeData row = _composeRows.Value.Find(r => r.id == req.id);
            if (row == null || req.count <= 0 || MoneyOf(role, row.cost_money.type) < (long)row.cost_money.val * req.count ||
                !row.cost_items.TrueForAll(c => CountOf(role, c.data_id) >= c.count * req.count))
            {
                // The error alone, under the request's id: the client's compose answer is read as a success.
                Send(session, MsgNo.ItemComposeReq, null, 0, (int)ErrorCode.ERR_SYSTEM);
                return;
            }
            foreach (DataIdCount cost in row.cost_items)
            {
                TakeByDataId(session, role, cost.data_id, cost.count * req.count);
            }
            AddMoney(role, row.cost_money.type, -(long)row.cost_money.val * req.count);
            SendMoney(session, role);
            ulong first = _nextItemId;
            GiveItem(session, role, row.dataid, req.count, row.is_bind);
            ItemComposeRes res = new ItemComposeRes();
            for (ulong id = first; id < _nextItemId; id++)
            {
                res.ids.Add(id);
            }
            Send(session, MsgNo.ItemComposeRes, res);
        }

        // DecomposeItemReq -> each equipment (or count of an item) leaves the bag and gives what its resolve_drop_id's
        // DropHash rows hold and, for equipment, what its refine lines give by RefineDecomposeHash, whose money is
        // paid first. DecomposeItemRes lists what came in; empty when nothing was decomposed (not held, nothing to
        // give, or the money is short).
        private void OnDecomposeItemReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            DecomposeItemRes res = new DecomposeItemRes();
            foreach (IdCount asked in mb.GetValue<DecomposeItemReq>(MsgNo.DecomposeItemReq).id_counts)
            {
                EquipTrap equip = role.Equips.Find(e => e.info.item_info.id == asked.id);
                ItemInfo item = role.Items.Find(i => i.id == asked.id);
                ItemInfo info = equip != null ? equip.info.item_info : item;
                int count = equip != null ? 1 : asked.count;
                if (info == null || count <= 0 || (item != null && count > item.overlap_count))
                {
                    continue;
                }
                List<DataIdCount> gains = new List<DataIdCount>();
                TypeVal money = new TypeVal();
                if (equip != null)
                {
                    List<RefineInfo> lines = equip.info.equip_spec_info.refine_infos;
                    int level = _equipRows.Value[info.data_id].level;
                    foreach (RefineInfo line in lines)
                    {
                        RefineDecomposeData row = _refineDecomposeRows.Value.Find(r => r.refine_id == line.data_id && r.refine_level == line.level && r.equip_levels.Contains(level));
                        if (row != null)
                        {
                            money.type = row.cost_money.type;
                            money.val += row.cost_money.val;
                            gains.AddRange(lines.Count < row.refine_count_cond ? row.first_productions : row.second_productions);
                        }
                    }
                }
                foreach (DropData drop in _dropRows.Value.FindAll(d => d.id == _itemRows.Value[info.data_id].resolve_drop_id))
                {
                    foreach (TypeParamVal dropped in drop.items)
                    {
                        gains.Add(new DataIdCount { data_id = dropped.param, count = dropped.val * count });
                    }
                }
                if (gains.Count == 0 || MoneyOf(role, money.type) < money.val)
                {
                    continue;
                }
                if (equip != null)
                {
                    TakeEquip(session, role, equip);
                }
                else
                {
                    TakeItem(session, role, item, count);
                }
                if (money.val > 0)
                {
                    AddMoney(role, money.type, -money.val);
                    SendMoney(session, role);
                }
                foreach (DataIdCount gain in gains)
                {
                    GiveItem(session, role, gain.data_id, gain.count, info.is_bind);
                }
                res.items.AddRange(gains);
            }
            Send(session, MsgNo.DecomposeItemRes, res);
        }

        // Lowers the durability of what the role wears by loss (not below 0) and says so (EquipDurableTrap): the
        // server's own rule, a point for each blow the role takes.
        private void WearDurability(Session session, Role role, int loss)
        {
            EquipDurableTrap trap = new EquipDurableTrap();
            foreach (EquipGridInfo grid in role.Grids)
            {
                EquipTrap equip = role.Equips.Find(e => e.info.item_info.id == grid.equip_id);
                if (equip != null)
                {
                    equip.info.equip_spec_info.durable = Math.Max(0, equip.info.equip_spec_info.durable - loss);
                    trap.durables.Add(new IdCount { id = equip.info.item_info.id, count = equip.info.equip_spec_info.durable });
                }
            }
            Send(session, MsgNo.EquipDurableTrap, trap, role.Id);
        }

        // EquipDurableFixReq -> each equipment asked for goes back to its row's durability for its EquipDurableHash
        // price per point lost (money: an item prop whose param is the money item, as the repair screen reads it);
        // EquipDurableFixRes gives the points restored. What the purse cannot pay is left as
        // it is (the response with an error, when nothing could be paid).
        private void OnEquipDurableFixReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            EquipDurableFixRes res = new EquipDurableFixRes();
            foreach (ulong id in mb.GetValue<EquipDurableFixReq>(MsgNo.EquipDurableFixReq).equip_ids)
            {
                EquipTrap equip = role.Equips.Find(e => e.info.item_info.id == id);
                EquipDurableData price = equip == null ? null : _durableRows.Value.Find(r => r.id == equip.info.item_info.data_id);
                if (price == null)
                {
                    continue;
                }
                int lost = _equipRows.Value[equip.info.item_info.data_id].durable - equip.info.equip_spec_info.durable;
                long cost = (long)price.money.val * lost;
                if (lost <= 0 || MoneyOf(role, price.money.param) < cost)
                {
                    continue;
                }
                AddMoney(role, price.money.param, -cost);
                equip.info.equip_spec_info.durable += lost;
                res.fix_res.Add(new EquipDurableFixInfo { equip_id = id, fix_durable = lost });
            }
            SendMoney(session, role);
            Send(session, MsgNo.EquipDurableFixRes, res, 0, res.fix_res.Count == 0 ? (int)ErrorCode.ERR_SYSTEM : 0);
        }

        // Per role: the equipment attributes (base and strengthening) its attributes hold, as last counted in.
        private readonly Dictionary<ulong, List<EquipAttr>> _wornAttrs = new Dictionary<ulong, List<EquipAttr>>();

        // The role's attributes follow what it wears (the server's own rule): the worn equipment's base and
        // strengthening attributes are added to them, and each point of those adds one to the fight power. The
        // attributes are sent again (RoleAttrTrap, and FightAttrTrap for the role's unit).
        private void SendWornAttrs(Session session, Role role)
        {
            List<EquipAttr> worn = new List<EquipAttr>();
            foreach (EquipGridInfo grid in role.Grids)
            {
                EquipTrap equip = role.Equips.Find(e => e.info.item_info.id == grid.equip_id);
                if (equip != null)
                {
                    equip.base_attrs.ForEach(a => worn.Add(new EquipAttr { type = a.type, val = a.val }));
                    equip.strength_attrs.ForEach(a => worn.Add(new EquipAttr { type = a.type, val = a.val }));
                }
            }
            List<EquipAttr> counted;
            if (_wornAttrs.TryGetValue(role.Id, out counted))
            {
                AddAttrs(role.Attr, counted, -1);
            }
            AddAttrs(role.Attr, worn, 1);
            _wornAttrs[role.Id] = worn;
            RoleAttrTrap trap = new RoleAttrTrap();
            trap.role_attrs.Add(role.Attr);
            Send(session, MsgNo.RoleAttrTrap, trap);
            // The role's unit in the scene holds them too.
            FightAttrTrap fight = new FightAttrTrap();
            fight.attrs.Add(new TypeVal { type = (int)AttrType.AttrMaxHp, val = role.Attr.max_hp });
            fight.attrs.Add(new TypeVal { type = (int)AttrType.AttrPhyAttack, val = role.Attr.phy_attack });
            fight.attrs.Add(new TypeVal { type = (int)AttrType.AttrMagicAttack, val = role.Attr.magic_attack });
            fight.attrs.Add(new TypeVal { type = (int)AttrType.AttrPhyDefense, val = role.Attr.phy_defense });
            Send(session, MsgNo.FightAttrTrap, fight, role.Id);
        }

        // Adds (sign 1) or takes away (-1) equipment attributes, of the types BaseAttrs gives.
        private static void AddAttrs(RoleAttr attr, List<EquipAttr> attrs, int sign)
        {
            foreach (EquipAttr a in attrs)
            {
                switch ((AttrType)a.type)
                {
                    case AttrType.AttrMaxHp:
                        attr.max_hp += sign * a.val;
                        break;
                    case AttrType.AttrPhyAttack:
                        attr.phy_attack += sign * a.val;
                        break;
                    case AttrType.AttrMagicAttack:
                        attr.magic_attack += sign * a.val;
                        break;
                    case AttrType.AttrPhyDefense:
                        attr.phy_defense += sign * a.val;
                        break;
                }
                attr.fight_power += sign * a.val;
            }
        }

        // EquipViewOtherReq -> that role's attributes and info (RoleAttrRes, then RoleInfoRes, whose handler reads
        // them), then EquipViewOtherRes (for its unit): what it holds and wears, as it is, and what it wears again
        // (EquipGridsTrap). An unknown role gets no answer.
        private void OnEquipViewOtherReq(Session session, MsgBody mb)
        {
            Role other;
            ulong id = mb.GetValue<EquipViewOtherReq>(MsgNo.EquipViewOtherReq).role_id;
            if (session.Role == null || !_roles.TryGetValue(id, out other))
            {
                return;
            }
            Send(session, MsgNo.RoleAttrRes, new RoleAttrRes { id = id, role_attr = other.Attr });
            Send(session, MsgNo.RoleInfoRes, new RoleInfoRes { role_info = other.Info });
            EquipViewOtherRes res = new EquipViewOtherRes();
            res.role_id = id;
            res.Equips.AddRange(other.Equips);
            res.grid_infos.AddRange(other.Grids);
            Send(session, MsgNo.EquipViewOtherRes, res, id);
            // What it wears again: the equipment panel shows it on this trap.
            EquipGridsTrap grids = new EquipGridsTrap();
            grids.grid_infos.AddRange(other.Grids);
            Send(session, MsgNo.EquipGridsTrap, grids, id);
        }
    }
}
