// Stand-in for the game server: the role's bag, equipment and skill bars (starting kit, use, sort, sell, new marks, wear and take off, slots).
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
        // The item and equipment rows (the client's ItemHash and EquipHash files).
        private static readonly Lazy<Dictionary<int, ItemData>> _itemRows = new Lazy<Dictionary<int, ItemData>>(() =>
        {
            Dictionary<int, ItemData> rows = new Dictionary<int, ItemData>();
            foreach (ItemData row in ServerData.Read<ItemData>("ItemHash"))
            {
                rows[row.id] = row;
            }
            return rows;
        });
        private static readonly Lazy<Dictionary<int, EquipData>> _equipRows = new Lazy<Dictionary<int, EquipData>>(() =>
        {
            Dictionary<int, EquipData> rows = new Dictionary<int, EquipData>();
            foreach (EquipData row in ServerData.Read<EquipData>("EquipHash"))
            {
                rows[row.id] = row;
            }
            return rows;
        });

        private static readonly Lazy<List<EquipStrengthData>> _strengthRows = new Lazy<List<EquipStrengthData>>(() => ServerData.Read<EquipStrengthData>("EquipUpgradeHash"));

        // The skill level rows (cost_item of each level): combo skills by their combo's upgrade_type, other skills by id.
        private static readonly Lazy<List<SkillUpgradeData>> _comboUpRows = new Lazy<List<SkillUpgradeData>>(() => ServerData.Read<SkillUpgradeData>("CultiveAttackSkillUpHash"));
        private static readonly Lazy<List<SkillUpgradeData>> _commonUpRows = new Lazy<List<SkillUpgradeData>>(() => ServerData.Read<SkillUpgradeData>("CultiveCommSkillUpHash"));

        // Item and equipment ids, one numbering for both (the client looks an id up in either).
        private ulong _nextItemId = 100001;

        // The starting kit of a new role (the server's own rule): unspent attribute points, potions and materials
        // in stacks, and the equipment of its class and of every class, unworn in the bag.
        private static readonly int[][] _starterItems = { new[] { 20001, 5 }, new[] { 20002, 5 }, new[] { 30001, 3 }, new[] { 30005, 4 }, new[] { 31001, 4 } };

        // Attribute points a new role has to give out (the server's own rule).
        private const int StarterAttrPoints = 10;

        private void GiveStarterItems(Role role)
        {
            role.Info.attr_point = StarterAttrPoints;
            foreach (int[] stack in _starterItems)
            {
                role.Items.Add(NewItem(stack[0], stack[1]));
            }
            foreach (EquipData row in _equipRows.Value.Values)
            {
                if (row.classes_limit == role.Info.classes || row.classes_limit == -1)
                {
                    role.Equips.Add(NewEquip(row));
                }
            }
        }

        private ItemInfo NewItem(int dataId, int count)
        {
            ItemInfo item = new ItemInfo();
            item.id = _nextItemId++;
            item.data_id = dataId;
            item.overlap_count = count;
            item.is_new = true;
            return item;
        }

        private EquipTrap NewEquip(EquipData row)
        {
            EquipTrap equip = new EquipTrap();
            equip.info = new EquipInfo();
            equip.info.item_info = NewItem(row.id, 1);
            equip.info.equip_spec_info = new EquipSpecInfo();
            equip.info.equip_spec_info.durable = row.durable;
            equip.base_attrs.AddRange(BaseAttrs(row));
            return equip;
        }

        // The role's bag as the client's get handler reads it (it replaces the whole bag).
        private void SendBag(Session session, Role role)
        {
            ItemGetRes items = new ItemGetRes();
            items.item_infos.AddRange(role.Items);
            items.current = role.Items.Count;
            items.max = BagSize;
            Send(session, MsgNo.ItemGetRes, items);
        }

        // The piece leaves the role's equipment, and its wear slot if worn (ItemDelTrap).
        private static void TakeEquip(Session session, Role role, EquipTrap equip)
        {
            role.Equips.Remove(equip);
            role.Grids.RemoveAll(g => g.equip_id == equip.info.item_info.id);
            ItemDelTrap del = new ItemDelTrap();
            del.del_ids.Add(equip.info.item_info.id);
            Send(session, MsgNo.ItemDelTrap, del, role.Id);
        }

        // Takes count from the item's stack: the emptied stack leaves the bag (ItemDelTrap), a smaller one is sent again.
        private static void TakeItem(Session session, Role role, ItemInfo item, int count)
        {
            item.overlap_count -= count;
            if (item.overlap_count <= 0)
            {
                role.Items.Remove(item);
                ItemDelTrap del = new ItemDelTrap();
                del.del_ids.Add(item.id);
                Send(session, MsgNo.ItemDelTrap, del);
            }
            else
            {
                ItemAddTrap add = new ItemAddTrap();
                add.item_infos.Add(item);
                Send(session, MsgNo.ItemAddTrap, add);
            }
        }

        // ItemUseReq -> the stack shrinks by num, a potion restores (UseItemEffect), then ItemUseRes; an item that is not held or cannot be used is refused.
        private void OnItemUseReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            ItemUseReq req = mb.GetValue<ItemUseReq>(MsgNo.ItemUseReq);
            ItemInfo item = role.Items.Find(i => i.id == req.id);
            ItemData row;
            if (item == null || req.num <= 0 || req.num > item.overlap_count ||
                !_itemRows.Value.TryGetValue(item.data_id, out row) || !row.can_use)
            {
                Send(session, MsgNo.ItemUseRes, null, 0, (int)ErrorCode.ERR_SYSTEM);
                return;
            }
            TakeItem(session, role, item, req.num);
            UseItemEffect(session, role, row, req.num);
            Send(session, MsgNo.ItemUseRes, null);
        }

        // ItemSortReq (no body) -> the bag again: stacks of one item (and one binding) merged up to the item's
        // max_count, in the items' sort order.
        private void OnItemSortReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            List<ItemInfo> sorted = new List<ItemInfo>();
            foreach (ItemInfo item in role.Items)
            {
                int max = _itemRows.Value[item.data_id].max_count;
                foreach (ItemInfo stack in sorted)
                {
                    if (stack.data_id == item.data_id && stack.is_bind == item.is_bind && stack.overlap_count < max)
                    {
                        int moved = Math.Min(max - stack.overlap_count, item.overlap_count);
                        stack.overlap_count += moved;
                        item.overlap_count -= moved;
                    }
                }
                if (item.overlap_count > 0)
                {
                    sorted.Add(item);
                }
            }
            sorted.Sort((a, b) => _itemRows.Value[a.data_id].sort_val.CompareTo(_itemRows.Value[b.data_id].sort_val));
            role.Items.Clear();
            role.Items.AddRange(sorted);
            SendBag(session, role);
        }

        // ItemSaleReq -> each sold count leaves its stack and pays the item's price into the role's money
        // (RoleInfoTrap); ids not held, or counts above the stack, are skipped.
        private void OnItemSaleReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            foreach (IdCount sale in mb.GetValue<ItemSaleReq>(MsgNo.ItemSaleReq).id_counts)
            {
                ItemInfo item = role.Items.Find(i => i.id == sale.id);
                if (item == null || sale.count <= 0 || sale.count > item.overlap_count)
                {
                    continue;
                }
                TypeVal price = _itemRows.Value[item.data_id].price;
                TakeItem(session, role, item, sale.count);
                AddMoney(role, price.type, (long)price.val * sale.count);
            }
            SendMoney(session, role);
        }

        private static void AddMoney(Role role, int type, long val)
        {
            MoneyInfo money = role.Info.money_infos.Find(m => m.m_type == type);
            if (money == null)
            {
                money = new MoneyInfo();
                money.m_type = type;
                role.Info.money_infos.Add(money);
            }
            money.m_val += val;
        }

        // EndNewFlagReq: the item (or equipment) is no longer new; nothing is sent back.
        private void OnEndNewFlagReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            ulong id = mb.GetValue<EndNewFlagReq>(MsgNo.EndNewFlagReq).id;
            ItemInfo item = role.Items.Find(i => i.id == id);
            EquipTrap equip = role.Equips.Find(e => e.info.item_info.id == id);
            if (item != null)
            {
                item.is_new = false;
            }
            if (equip != null)
            {
                equip.info.item_info.is_new = false;
            }
        }

        // EquipWearReq -> the attributes with what is worn now (SendWornAttrs), then EquipGridTrap, on which the role
        // panel reads them: wear_pos 0 takes the equipment off, another position puts it on there
        // (one of its wear parts) in place of what was worn there. Equipment not held, or a position it cannot
        // be worn at, is refused (nothing is sent).
        private void OnEquipWearReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            EquipWearReq req = mb.GetValue<EquipWearReq>(MsgNo.EquipWearReq);
            EquipTrap equip = role.Equips.Find(e => e.info.item_info.id == req.equip_id);
            if (equip == null || (req.wear_pos != 0 && !_equipRows.Value[equip.info.item_info.data_id].wear_part.Contains(req.wear_pos)))
            {
                return;
            }
            role.Grids.RemoveAll(g => g.equip_id == req.equip_id || (req.wear_pos != 0 && g.wear_pos == req.wear_pos));
            EquipGridInfo grid = new EquipGridInfo();
            grid.equip_id = req.equip_id;
            grid.wear_pos = req.wear_pos;
            if (req.wear_pos != 0)
            {
                role.Grids.Add(grid);
            }
            SendWornAttrs(session, role);
            EquipGridTrap trap = new EquipGridTrap();
            trap.grid_info = grid;
            Send(session, MsgNo.EquipGridTrap, trap, role.Id);
        }

        // SkillSlotUpdateReq -> SkillSlotUpdateRes and the role's slots again: data_id goes to pos on the bar of
        // the type (normal skills, combo skills, item use), 0 empties it. A skill the role has not learned, or
        // an item it does not hold, is refused (nothing changes, no slots are sent).
        private void OnSkillSlotUpdateReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            SkillSlotUpdateReq req = mb.GetValue<SkillSlotUpdateReq>(MsgNo.SkillSlotUpdateReq);
            List<SkillSlotInfo> bar;
            bool held;
            switch ((SkillSlotType)req.type)
            {
                case SkillSlotType.NORMAL:
                    bar = role.Slots.normal_skill;
                    held = role.Skills.Exists(s => s.id == req.data_id);
                    break;
                case SkillSlotType.SST_COMBO:
                    bar = role.Slots.combo_skill;
                    held = role.Skills.Exists(s => s.id == req.data_id);
                    break;
                case SkillSlotType.SkillSlotType_Item:
                    bar = role.Slots.item_use;
                    held = role.Items.Exists(i => i.data_id == req.data_id);
                    break;
                default:
                    return;
            }
            if (req.data_id != 0 && !held)
            {
                Send(session, MsgNo.SkillSlotUpdateRes, null, role.Id, (int)ErrorCode.ERR_SYSTEM);
                return;
            }
            SkillSlotInfo slot = bar.Find(s => s.pos == req.pos);
            if (slot == null)
            {
                slot = new SkillSlotInfo();
                slot.pos = req.pos;
                bar.Add(slot);
            }
            slot.data_id = req.data_id;
            Send(session, MsgNo.SkillSlotUpdateRes, null, role.Id);
            Send(session, MsgNo.SkillSlotInfosTrap, role.Slots, role.Id);
        }

        // The equipment row's own attributes, as EquipAttr (the types of Proto.CS.AttrType).
        private static List<EquipAttr> BaseAttrs(EquipData row)
        {
            List<EquipAttr> attrs = new List<EquipAttr>();
            int[][] pairs = { new[] { (int)AttrType.AttrMaxHp, row.hp }, new[] { (int)AttrType.AttrPhyAttack, row.phy_attack },
                              new[] { (int)AttrType.AttrMagicAttack, row.magic_attack }, new[] { (int)AttrType.AttrPhyDefense, row.phy_defense } };
            foreach (int[] pair in pairs)
            {
                if (pair[1] != 0)
                {
                    attrs.Add(new EquipAttr { type = pair[0], val = pair[1] });
                }
            }
            return attrs;
        }

        // What strengthening adds at a level (the server's own rule): each base attribute gains the level
        // row's addition_value plus addition_per per mille of itself. None past the last row.
        private static List<EquipAttr> StrengthAttrs(EquipData row, int level)
        {
            List<EquipAttr> attrs = new List<EquipAttr>();
            EquipStrengthData step = _strengthRows.Value.Find(r => r.level == level && r.equip_level == row.level);
            if (step != null)
            {
                foreach (EquipAttr attr in BaseAttrs(row))
                {
                    attrs.Add(new EquipAttr { type = attr.type, val = step.addition_value + attr.val * step.addition_per / 1000 });
                }
            }
            return attrs;
        }

        // EquipNextStrengthenLevelAttrsReq -> Res: the strengthening attributes of the next level.
        private void OnEquipNextStrengthenLevelAttrsReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            ulong id = mb.GetValue<EquipNextStrengthenLevelAttrsReq>(MsgNo.EquipNextStrengthenLevelAttrsReq).item_id;
            EquipTrap equip = role.Equips.Find(e => e.info.item_info.id == id);
            if (equip == null)
            {
                return;
            }
            EquipNextStrengthenLevelAttrsRes res = new EquipNextStrengthenLevelAttrsRes();
            res.item_id = id;
            res.attrs.AddRange(StrengthAttrs(_equipRows.Value[equip.info.item_info.data_id], equip.info.equip_spec_info.strength_level + 1));
            Send(session, MsgNo.EquipNextStrengthenLevelAttrsRes, res);
        }

        // EquipStrengthReq -> the next level's stones (and, asked for, protection charms) and money are taken, the
        // equipment goes one level up (EquipTrap) and EquipStrengthRes says EQUIP_ST_Success. Too few stones,
        // charms or money, or no next level, leave it as it is: EQUIP_ST_Unchange.
        private void OnEquipStrengthReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            EquipStrengthReq req = mb.GetValue<EquipStrengthReq>(MsgNo.EquipStrengthReq);
            EquipTrap equip = role.Equips.Find(e => e.info.item_info.id == req.equip_id);
            if (equip == null)
            {
                return;
            }
            EquipData row = _equipRows.Value[equip.info.item_info.data_id];
            int level = equip.info.equip_spec_info.strength_level + 1;
            EquipStrengthData step = _strengthRows.Value.Find(r => r.level == level && r.equip_level == row.level);
            EquipStrengthRes res = new EquipStrengthRes();
            res.result = SmithingResult.EQUIP_ST_Unchange;
            if (step != null && CountOf(role, step.cost_item.data_id) >= step.cost_item.count &&
                (!req.is_protect || CountOf(role, step.cost_protect.data_id) >= step.cost_protect.count) &&
                MoneyOf(role, step.cost_money.type) >= step.cost_money.val)
            {
                TakeByDataId(session, role, step.cost_item.data_id, step.cost_item.count);
                if (req.is_protect)
                {
                    TakeByDataId(session, role, step.cost_protect.data_id, step.cost_protect.count);
                }
                AddMoney(role, step.cost_money.type, -step.cost_money.val);
                SendMoney(session, role);

                equip.info.equip_spec_info.strength_level = level;
                equip.strength_attrs.Clear();
                equip.strength_attrs.AddRange(StrengthAttrs(row, level));
                Send(session, MsgNo.EquipTrap, equip, role.Id);
                res.result = SmithingResult.EQUIP_ST_Success;
                SendWornAttrs(session, role);
            }
            Send(session, MsgNo.EquipStrengthRes, res);
        }

        private static int CountOf(Role role, int dataId)
        {
            int count = 0;
            foreach (ItemInfo item in role.Items)
            {
                if (item.data_id == dataId)
                {
                    count += item.overlap_count;
                }
            }
            return count;
        }

        // Takes count of the item from its stacks, first stack first.
        private static void TakeByDataId(Session session, Role role, int dataId, int count)
        {
            foreach (ItemInfo item in role.Items.FindAll(i => i.data_id == dataId))
            {
                int taken = Math.Min(count, item.overlap_count);
                TakeItem(session, role, item, taken);
                count -= taken;
                if (count == 0)
                {
                    break;
                }
            }
        }

        // SkillLearnReq -> SkillInfoTrap and SkillLearnRes: a skill of the role's class, not yet learned, whose
        // level limit and prerequisite skills (skill_limits: skill id, level) the role meets, is learned at level 1
        // for its level-1 cost; any other, or too few of the cost item, is refused: the error alone, under the request's
        // id (the skill replies are read, the guild's handlers too, as having a body). A guild skill is LevelGuildSkill's.
        private void OnSkillLearnReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            int skillId = mb.GetValue<SkillLearnReq>(MsgNo.SkillLearnReq).skill_id;
            GuildSkillData guildRow = _guildSkillRows.Value.Find(r => r.skill_id == skillId);
            if (guildRow != null)
            {
                LevelGuildSkill(session, role, guildRow, role.Skills.Find(s => s.id == skillId), true);
                return;
            }
            SkillData row;
            if (!_data.Skills.TryGetValue(skillId, out row) || row.classes_limit != role.Info.classes ||
                row.level_limit > role.Info.level || role.Skills.Exists(s => s.id == skillId) ||
                !row.skill_limits.TrueForAll(pre => role.Skills.Exists(s => s.id == pre.type && s.level >= pre.val)))
            {
                Send(session, MsgNo.SkillLearnReq, null, role.Id, (int)ErrorCode.ERR_SYSTEM);
                return;
            }
            SkillInfo skill = new SkillInfo();
            skill.id = skillId;
            if (!PayLevel(session, role, row, skill, 1))
            {
                Send(session, MsgNo.SkillLearnReq, null, role.Id, (int)ErrorCode.ERR_SYSTEM);
                return;
            }
            role.Skills.Add(skill);
            SkillLearnRes res = new SkillLearnRes();
            res.skill_id = skillId;
            res.level = 1;
            Send(session, MsgNo.SkillLearnRes, res, role.Id);
        }

        // 2031 RoleAttrPointAddReq -> the attributes again (RoleAttrTrap), then 2032 RoleAttrPointAddRes: the points
        // given to each attribute come out of the role's unspent points; more than it has (or a negative share) is
        // refused (the response with an error, no body).
        private void OnRoleAttrPointAddReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            RoleAttrPointAddReq req = mb.GetValue<RoleAttrPointAddReq>(MsgNo.RoleAttrPointAddReq);
            int sum = req.strength + req.agility + req.spirit + req.magic;
            if (req.strength < 0 || req.agility < 0 || req.spirit < 0 || req.magic < 0 || sum > role.Info.attr_point)
            {
                Send(session, MsgNo.RoleAttrPointAddRes, null, 0, (int)ErrorCode.ERR_SYSTEM);
                return;
            }
            role.Info.attr_point -= sum;
            role.Info.strength += req.strength;
            role.Info.agility += req.agility;
            role.Info.spirit += req.spirit;
            role.Info.magic += req.magic;
            role.Attr.strength += req.strength;
            role.Attr.agility += req.agility;
            role.Attr.spirit += req.spirit;
            role.Attr.magic += req.magic;
            RoleAttrTrap attrs = new RoleAttrTrap();
            attrs.role_attrs.Add(role.Attr);
            Send(session, MsgNo.RoleAttrTrap, attrs);

            RoleAttrPointAddRes res = new RoleAttrPointAddRes();
            res.strength = role.Info.strength;
            res.agility = role.Info.agility;
            res.spirit = role.Info.spirit;
            res.magic = role.Info.magic;
            res.left_point = role.Info.attr_point;
            Send(session, MsgNo.RoleAttrPointAddRes, res);
        }

        // SkillUpReq -> SkillInfoTrap and SkillUpRes: a learned skill goes one level up for that level's cost; past its
        // last level, or with too few of the cost item, it is refused (the error alone, under the request's id). A guild
        // skill is LevelGuildSkill's.
        private void OnSkillUpReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            int skillId = mb.GetValue<SkillUpReq>(MsgNo.SkillUpReq).skill_id;
            SkillInfo skill = role.Skills.Find(s => s.id == skillId);
            GuildSkillData guildRow = _guildSkillRows.Value.Find(r => r.skill_id == skillId);
            if (guildRow != null)
            {
                LevelGuildSkill(session, role, guildRow, skill, false);
                return;
            }
            if (skill == null || !PayLevel(session, role, _data.Skills[skillId], skill, skill.level + 1))
            {
                Send(session, MsgNo.SkillUpReq, null, role.Id, (int)ErrorCode.ERR_SYSTEM);
                return;
            }
            SkillUpRes res = new SkillUpRes();
            res.skill_id = skillId;
            res.level = skill.level;
            Send(session, MsgNo.SkillUpRes, res, role.Id);
        }

        // The skill reaches level when its level row's cost items are in the bag: they are taken and the skill is
        // sent (SkillInfoTrap). False, and nothing changes, when there is no such row or too few items.
        private bool PayLevel(Session session, Role role, SkillData row, SkillInfo skill, int level)
        {
            SkillComboData combo;
            SkillUpgradeData step = row.type == 1 && _data.Combos.TryGetValue(row.id, out combo)
                ? _comboUpRows.Value.Find(r => r.id == combo.upgrade_type && r.level == level)
                : _commonUpRows.Value.Find(r => r.id == row.id && r.level == level);
            if (step == null || CountOf(role, step.cost_item.data_id) < step.cost_item.count)
            {
                return false;
            }
            TakeByDataId(session, role, step.cost_item.data_id, step.cost_item.count);
            skill.level = level;
            SkillInfoTrap trap = new SkillInfoTrap();
            trap.skill_info = skill;
            Send(session, MsgNo.SkillInfoTrap, trap, role.Id);
            return true;
        }
    }
}
