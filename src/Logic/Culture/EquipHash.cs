/*
 * Holds one role's equipment entries on the client, keyed by ulong id, keeps them in step with
 * server push messages, and offers stat calculations over static data tables. The constructor
 * records the role id and registers four role-keyed handlers. These create, overwrite, re-set
 * durability on or destroy entries through the inherited Create, Get and Destroy. It also
 * registers one protocol-wide durability-fix handler, which the finalizer removes. Two request
 * methods send on the same channel. CanBeEquip tests an entry against the main role's level, class
 * and attribute points, and three attribute helpers fill or merge into a caller-supplied list of
 * typed values.
 */
using System.Collections.Generic;

using Lannono.Base;
using Lannono.Net;
using Herm;
using ProtoBuf;
using Lannono.DataMgr;
using Lannono.Proto.CS;
using Lannono.Proto.Com;

namespace Lannono.Logic.Culture
{
    /// <summary>
    /// Entries are stored through the IObjHash base and keyed by the server's equip id. Every
    /// handler below finds, creates or destroys entries by that id, so an update only lands on the
    /// right object when different messages use the same id for the same equip.
    /// </summary>
    public class EquipHash : IObjHash<ulong, Logic.Culture.Equip>
    {
        /// <summary>
        /// Maps int to int and is created empty in the constructor, so readers never meet a null
        /// dictionary.
        /// </summary>
        public Dictionary<int, int> SuitInfo;
        /// <summary>
        /// Set once in the constructor. It is used as the key for the role-scoped registrations,
        /// and it is compared with Helper.MainRole.Id to decide whether view-facing events are
        /// raised.
        /// </summary>
        public ulong RoleId {get;private set;}
        /// <summary>
        /// RoleId is assigned first because the handlers compare it with the main role's id
        /// whenever messages arrive. Each instance registers its own handlers, so one collection
        /// exists per role that is given to this constructor.
        /// </summary>
        public EquipHash(ulong roleId)
        {
            RoleId = roleId;

            // Allocated before any handler can run, so code reading it after construction does not
            // have to check for null.
            SuitInfo = new Dictionary<int, int>();

            // Channel is taken from RoleHash and must be assigned before the Register calls below,
            // because all four go through it.
            Channel = RoleHash.Channel;
            // The four trap handlers are registered under this role's id, so messages tagged for
            // another role are not routed to this instance. Bulk load, single update, delete and
            // durability each have their own protocol.
            Channel.Register(roleId, (int)Protocal.EquipsTrap, OnEquipsTrap);
            Channel.Register(roleId, (int)Protocal.EquipTrap, OnEquipTrap);
            Channel.Register(roleId, (int)Protocal.EquipDelTrap, OnEquipDelTrap);
            Channel.Register(roleId, (int)Protocal.EquipDurableTrap, OnEquipDurableTrap);

            // Unlike the trap handlers, the fix result is registered on Helper.Channel by protocol
            // alone, with no role id. The finalizer removes exactly this registration, passing the
            // same protocol and the same handler.
            Helper.Channel.Register((int)Protocal.EquipDurableFixRes, OnEquipDurableFixRes);
        }

        /// <summary>
        /// Runs when the garbage collector finalizes the object, at a time the collector chooses
        /// and not when the role goes away. Until then the fix-result handler stays registered on
        /// Helper.Channel.
        /// </summary>
        ~EquipHash() 
        {
            Helper.Channel.Remove((int)Protocal.EquipDurableFixRes, OnEquipDurableFixRes);
        }

        /// <summary>
        /// Adds each repaired amount on top of the stored durability, unlike OnEquipDurableTrap,
        /// which overwrites it. For example, an entry with durable 40 and fix_durable 60 ends at
        /// 100. Ids with no entry are skipped, so a result for an equip that is no longer held
        /// changes nothing.
        /// </summary>
        public void OnEquipDurableFixRes(MsgBody mb, int extId)
        {
            // extId is passed straight to GetValue to select the extension that carries the
            // EquipDurableFixRes payload. The same pattern is used by every handler in this class.
            var info = mb.GetValue<EquipDurableFixRes>(extId);
            foreach(var i in info.fix_res)
            {
                // The lookup goes by equip_id from the result, so the repair applies only to an
                // equip this collection currently holds.
                var e = Get(i.equip_id);
                if(e != null)
                {
                    // Mutates the EquipSpecInfo object stored on the entry in place. No event is
                    // dispatched here.
                    e.EquipSpecInfo.durable += i.fix_durable;
                }
            }
        }

        /// <summary>
        /// Handles an update for a single equip. It passes the id to Create, replaces every field
        /// of the entry it returns from the message, and then raises events. For the main role it
        /// also fires view refresh events and, when the equip is new, a NewEquip event.
        /// </summary>
        private void OnEquipTrap(MsgBody mb, int exId)
        {
            var info = mb.GetValue<EquipTrap>(exId);
            // This must be computed before Create below. Once Create has run, an entry for the id
            // is expected to exist, so a later check could not tell a first arrival from a repeat.
            // The && short-circuits, so the lookup is skipped when is_new is false. Example:
            // is_new true and no prior entry gives true; is_new true with an entry already present
            // gives false, so NewEquip is not raised a second time for that id.
            bool bAdd = info.info.item_info.is_new && Get(info.info.item_info.id, false) == null;
            // All five fields are then reassigned from the message. Attribute lists from an
            // earlier update are replaced wholesale, not merged.
            var eqp = Create(info.info.item_info.id);
            eqp.ItemInfo = info.info.item_info;
            eqp.EquipSpecInfo = info.info.equip_spec_info;
            eqp.BaseAttrs = info.base_attrs;
            eqp.StrengthAttrs = info.strength_attrs;
            eqp.RefineAttrs = info.refine_attrs;

            // Raised for every role, not only the main one. It carries both the equip id and the
            // owning RoleId, so listeners can tell whose equipment changed.
            EvtDispatcher.Dispatch((int)Evts.EquipTrap, info.info.item_info.id, RoleId);

            // View-facing refresh events go out only when this collection belongs to the main
            // role. For any other role, handling ends after the EquipTrap event above.
            if (RoleId == Helper.MainRole.Id)
            {
                EvtDispatcher.Dispatch((int)Evts.VEquipUpdate, info.info.item_info.id, 0);
                EvtDispatcher.Dispatch((int)Evts.VEquipStrengthUpdate, info.info.item_info.id, 0);
            }

            // Needs three conditions: the server's is_new flag, the absence of an entry before
            // Create, and main-role ownership. The item info is cast to IExtensible, so the
            // protobuf object itself is handed to Dispatch.
            if (bAdd && RoleId == Helper.MainRole.Id)
            {
                EvtDispatcher.Dispatch((int)Evts.NewEquip, (IExtensible)info.info.item_info);
            }
        }

        /// <summary>
        /// Bulk variant for many equips in one message. Each equip goes through Create and has its
        /// fields overwritten exactly as in OnEquipTrap, but no events are dispatched and no
        /// new-item check is made. A full list arriving therefore raises no NewEquip notifications.
        /// Entries whose ids are absent from the message are left as they are.
        /// </summary>
        private void OnEquipsTrap(MsgBody mb, int extId)
        {
            var infos = mb.GetValue<EquipsTrap>(extId);
            // An empty equips list makes this handler do nothing.
            foreach (var info in infos.equips)
            {
                // Repeated ids within one message each pass through Create, and the last
                // occurrence's fields are the ones left on the entry.
                var eqp = Create(info.info.item_info.id);
                
                eqp.ItemInfo        = info.info.item_info;
                eqp.EquipSpecInfo   = info.info.equip_spec_info;
                eqp.BaseAttrs = info.base_attrs;
                eqp.StrengthAttrs = info.strength_attrs;
                eqp.RefineAttrs = info.refine_attrs;
            }
        }

        /// <summary>
        /// Sends a strengthen request for one equip id through NeedWaitSend, naming
        /// EquipStrengthRes as the reply protocol to wait for. The reply is not handled in this
        /// class, so the visible result of strengthening reaches the collection through the trap
        /// handlers above.
        /// </summary>
        public void ReqEquipStrength(ulong id, bool isProtect)
        {
            EquipStrengthReq req = new EquipStrengthReq();
            req.equip_id = id;
            // isProtect is copied into the request unchanged. Its effect is decided by whoever
            // processes the request, not by this class.
            req.is_protect = isProtect;
            Channel.NeedWaitSend((int)Protocal.EquipStrengthReq, req, (int)Protocal.EquipStrengthRes);
        }

        /// <summary>
        /// Sets durability to the absolute count the server sends, unlike the fix result, which
        /// adds. Example: a stored 100 with a message count of 35 becomes 35, not 135. Ids without
        /// an entry are skipped.
        /// </summary>
        private void OnEquipDurableTrap(MsgBody mb, int extId)
        {
            var infos = mb.GetValue<EquipDurableTrap>(extId);
            foreach (var info in infos.durables)
            {
                // Entries are matched by the id field of each durable record, so a record for an
                // equip that was destroyed or never loaded is ignored.
                var e = Get(info.id);
                if (e != null)
                {
                    e.EquipSpecInfo.durable = info.count;
                }
            }
        }

        /// <summary>
        /// Asks for an equip's next-strengthen-level attributes with a plain Send and 0 as the
        /// third argument. Unlike ReqEquipStrength, no reply protocol is paired with it here. The
        /// request fills item_id rather than equip_id.
        /// </summary>
        public void ReqUpgradeInfo(ulong id)
        {
            EquipNextStrengthenLevelAttrsReq req = new EquipNextStrengthenLevelAttrsReq();
            req.item_id = id;
            Channel.Send((int)Protocal.EquipNextStrengthenLevelAttrsReq, req, 0);
        }

        /// <summary>
        /// Reads the generic ItemDelTrap payload rather than an equip-specific type. It passes each
        /// listed id to Destroy in the order received. Nothing is dispatched, so listeners are not
        /// told of removals from here.
        /// </summary>
        private void OnEquipDelTrap(MsgBody mb, int extId)
        {
            var info = mb.GetValue<ItemDelTrap>(extId);
            foreach (var id in info.del_ids)
            {
                Destroy(id);
            }
        }

        /// <summary>
        /// Counts entries, not quantities: each matching equip adds exactly 1. An entry matches
        /// when its template data_id equals dataId, and bound entries count only when bIncBind is
        /// true. Example: three entries with data_id 100, one of them bound, give 3 with bIncBind
        /// true and 2 with it false. An empty collection or an unknown dataId gives 0.
        /// </summary>
        public int GetCountByDataId(int dataId, bool bIncBind)
        {
            int count = 0;
            foreach (var i in GetValues())
            {
                if(i.ItemInfo.data_id == dataId)
                {
                    // The bind test sits inside the data_id match, so is_bind is only consulted
                    // for entries of the requested template.
                    if(bIncBind || !i.ItemInfo.is_bind)
                    {
                        ++count;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Checks whether the main role meets an equip's requirements; that may not be the role
        /// that owns this collection. An unknown id returns false at once. If either static table
        /// lacks the template, no requirement is checked and the result is true.
        /// </summary>
        public bool CanBeEquip(ulong id)
        {
            // Tests membership through Gets() before any lookup, so the Get calls below run only
            // for ids that exist.
            if (!Gets().ContainsKey(id))
                return false;

            // Both lookups use the same template data_id. The item table supplies the level limit,
            // and the equip table supplies the class and attribute point limits.
            var itemData = DataMgr.Wrapper.ItemHash.GetUnit(Get(id, true).ItemInfo.data_id);
            var equipData = DataMgr.Wrapper.EquipHash.GetUnit(Get(id, true).ItemInfo.data_id);

            if (null != equipData && null != itemData)
            {
                // The level check fails only when level_limit exceeds the role level, so an equal
                // level passes: limit 30 allows level 30 but not level 29. A classes_limit of -1
                // skips the class test; any other value must equal the role's classes exactly.
                if (itemData.level_limit > Helper.MainRole.RoleInfo.level || (equipData.classes_limit != -1 && equipData.classes_limit != Helper.MainRole.RoleInfo.classes)) return false;

                var roleAttr = Helper.MainRole.RoleAttr;
                // Every listed requirement must be met, and the first stat below its minimum
                // returns false. Example: limits of STRENGTH 50 and AGILITY 20 against strength 60
                // and agility 15 fail on agility. Limit types other than the four primary stats
                // match no branch and are ignored.
                foreach (var item in equipData.attr_point_limits)
                {
                    if (item.type == (int)AttrIndex.STRENGTH)
                    {
                        // The comparison is strict, so a role whose strength equals the limit
                        // passes.
                        if (roleAttr.strength < item.val) return false;
                    }
                    else if (item.type == (int)AttrIndex.AGILITY)
                    {
                        if (roleAttr.agility < item.val) return false;
                    }
                    else if (item.type == (int)AttrIndex.SPIRIT)
                    {
                        if (roleAttr.spirit < item.val) return false;
                    }
                    else if (item.type == (int)AttrIndex.MAGIC)
                    {
                        if (roleAttr.magic < item.val) return false;
                    }
                }
            }
            
            // Reached when every check passes, and also when either table lookup returned null.
            return true;
        }

        /// <summary>
        /// Appends a template's base stats to attrs without clearing it, then optionally scales
        /// them by strengthen level. Only non-zero table fields produce entries. Each entry uses
        /// its AttrIndex code as type and follows the fixed order of the checks below. With an
        /// empty input list each type appears at most once, which keeps the Find calls in the
        /// amulet and wing helpers pointed at a single entry.
        /// </summary>
        public void GetEquipAttrs(List<EquipAttr> attrs, int data_id, int upgrade_level = 0, bool bDelta = false)
        {            
            /////添加基础属性
            var equipData = DataMgr.Wrapper.EquipHash.GetUnit(data_id);
            // An unknown template returns before any entry is added, and the upgrade step is
            // skipped as well, so attrs comes back exactly as it was passed in.
            if(null == equipData)
            {
                return;
            }
            // Primary stats come first. Zero is treated as absent, so a template granting only
            // strength 12 adds one STRENGTH entry with val 12. A negative value is non-zero and is
            // copied as is.
            if (equipData.strength != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.STRENGTH;
                attr.val = equipData.strength;
                attrs.Add(attr);
            }
            // Each block allocates a fresh EquipAttr. The entries added here share no object with
            // the table row, so later scaling changes the list without touching the static data.
            if (equipData.agility != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.AGILITY;
                attr.val = equipData.agility;
                attrs.Add(attr);
            }
            if (equipData.spirit != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.SPIRIT;
                attr.val = equipData.spirit;
                attrs.Add(attr);
            }
            if (equipData.magic != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.MAGIC;
                attr.val = equipData.magic;
                attrs.Add(attr);
            }
            // Pools and their recovery follow. hp_recover and mp_recover are written under
            // HP_RECOVERY and MP_RECOVERY, the same codes the merge helpers search for.
            if (equipData.hp != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.HP;
                attr.val = equipData.hp;
                attrs.Add(attr);
            }
            if (equipData.mp != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.MP;
                attr.val = equipData.mp;                
                attrs.Add(attr);
            }
            if (equipData.hp_recover != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.HP_RECOVERY;
                attr.val = equipData.hp_recover;
                attrs.Add(attr);
            }
            if (equipData.mp_recover != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.MP_RECOVERY;
                attr.val = equipData.mp_recover;
                attrs.Add(attr);
            }
            // Attack and defence values are copied unscaled. Any strengthen bonus is applied
            // afterwards by the loop at the end, never inside these blocks.
            if (equipData.phy_attack != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.PHY_ATTACK;
                attr.val = equipData.phy_attack;
                attrs.Add(attr);
            }
            if (equipData.magic_attack != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.MAGIC_ATTACK;
                attr.val = equipData.magic_attack;
                attrs.Add(attr);
            }
            if (equipData.phy_defense != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.PHY_DEFENSE;
                attr.val = equipData.phy_defense;
                attrs.Add(attr);
            }
            if (equipData.magic_defense != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.MAGIC_DEFENSE;
                attr.val = equipData.magic_defense;
                attrs.Add(attr);
            }
            // The _per fields are copied as the table stores them, with no unit conversion in this
            // method. The list therefore mixes flat and percentage values that are told apart only
            // by type.
            if (equipData.phy_pen_per != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.PHY_PEN_PER;
                attr.val = equipData.phy_pen_per;
                attrs.Add(attr);
            }
            if (equipData.magic_pen_per != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.MAGIC_PEN_PER;
                attr.val = equipData.magic_pen_per;
                attrs.Add(attr);
            }
            if (equipData.anti_phy_pen_per != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.ANTI_PHY_PEN_PER;
                attr.val = equipData.anti_phy_pen_per;
                attrs.Add(attr);
            }
            if (equipData.anti_magic_pen_per != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.ANTI_MAGIC_PEN_PER;
                attr.val = equipData.anti_magic_pen_per;
                attrs.Add(attr);
            }
            // Crit damage, crit rate and their anti counterparts each map one field to one type. A
            // field added to the table needs its own block here, or it never reaches the list.
            if (equipData.phy_crit_damage != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.PHY_CRIT_DAMAGE;
                attr.val = equipData.phy_crit_damage;
                attrs.Add(attr);
            }
            if (equipData.magic_crit_damage != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.MAGIC_CRIT_DAMAGE;
                attr.val = equipData.magic_crit_damage;
                attrs.Add(attr);
            }
            if (equipData.anti_phy_crit_damage != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.ANTI_PHY_CRIT_DAMAGE;
                attr.val = equipData.anti_phy_crit_damage;
                attrs.Add(attr);
            }
            if (equipData.anti_magic_crit_damage != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.ANTI_MAGIC_CRIT_DAMAGE;
                attr.val = equipData.anti_magic_crit_damage;
                attrs.Add(attr);
            }
            if (equipData.phy_crit_rate != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.PHY_CRIT_RATE;
                attr.val = equipData.phy_crit_rate;
                attrs.Add(attr);
            }
            if (equipData.magic_crit_rate != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.MAGIC_CRIT_RATE;
                attr.val = equipData.magic_crit_rate;
                attrs.Add(attr);
            }
            if (equipData.anti_phy_crit_rate != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.ANTI_PHY_CRIT_RATE;
                attr.val = equipData.anti_phy_crit_rate;
                attrs.Add(attr);
            }
            if (equipData.anti_magic_crit_rate != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.ANTI_MAGIC_CRIT_RATE;
                attr.val = equipData.anti_magic_crit_rate;
                attrs.Add(attr);
            }
            // The _per variants of crit damage are types separate from the flat crit damage above,
            // so a template can contribute both without them colliding.
            if (equipData.phy_crit_damage_per != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.PHY_CRIT_DAMAGE_PER;
                attr.val = equipData.phy_crit_damage_per;
                attrs.Add(attr);
            }
            if (equipData.magic_crit_damage_per != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.MAGIC_CRIT_DAMAGE_PER;
                attr.val = equipData.magic_crit_damage_per;
                attrs.Add(attr);
            }

            // The anti variants of the crit damage percentages follow the same skip-when-zero rule
            // as every other field.
            if (equipData.anti_phy_crit_damage_per != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.ANTI_PHY_CRIT_DAMAGE_PER;
                attr.val = equipData.anti_phy_crit_damage_per;
                attrs.Add(attr);
            }
            if (equipData.anti_magic_crit_damage_per != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.ANTI_MAGIC_CRIT_DAMAGE_PER;
                attr.val = equipData.anti_magic_crit_damage_per;
                attrs.Add(attr);
            }

            // Focus and disperse fields, physical then magic, keep the one-field-one-entry
            // pattern.
            if (equipData.phy_focus != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.PHY_FOCUS;
                attr.val = equipData.phy_focus;
                attrs.Add(attr);
            }
            if (equipData.phy_disperse != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.PHY_DISPERSE;
                attr.val = equipData.phy_disperse;
                attrs.Add(attr);
            }
            if (equipData.magic_focus != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.MAGIC_FOCUS;
                attr.val = equipData.magic_focus;
                attrs.Add(attr);
            }
            if (equipData.magic_disperse != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.MAGIC_DISPERSE;
                attr.val = equipData.magic_disperse;
                attrs.Add(attr);
            }
            // Hit, dodge, block and break rates follow the physical-then-magic order used
            // throughout this method.
            if (equipData.phy_hit_rate != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.PHY_HIT_RATE;
                attr.val = equipData.phy_hit_rate;
                attrs.Add(attr);
            }
            if (equipData.phy_dodge_rate != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.PHY_DODGE_RATE;
                attr.val = equipData.phy_dodge_rate;
                attrs.Add(attr);
            }
            if (equipData.magic_hit_rate != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.MAGIC_HIT_RATE;
                attr.val = equipData.magic_hit_rate;
                attrs.Add(attr);
            }
            if (equipData.magic_dodge_rate != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.MAGIC_DODGE_RATE;
                attr.val = equipData.magic_dodge_rate;
                attrs.Add(attr);
            }
            if (equipData.phy_block_rate != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.PHY_BLOCK_RATE;
                attr.val = equipData.phy_block_rate;
                attrs.Add(attr);
            }
            if (equipData.magic_block_rate != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.MAGIC_BLOCK_RATE;
                attr.val = equipData.magic_block_rate;
                attrs.Add(attr);
            }
            if (equipData.phy_break_rate != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.PHY_BREAK_RATE;
                attr.val = equipData.phy_break_rate;
                attrs.Add(attr);
            }
            if (equipData.magic_break_rate != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.MAGIC_BREAK_RATE;
                attr.val = equipData.magic_break_rate;
                attrs.Add(attr);
            }
            // Applied-damage fields and their anti counterparts come next, again skipped when
            // zero.
            if (equipData.phy_app_damage_per != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.PHY_APP_DAMAGE_PER;
                attr.val = equipData.phy_app_damage_per;
                attrs.Add(attr);
            }
            if (equipData.magic_app_damage_per != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.MAGIC_APP_DAMAGE_PER;
                attr.val = equipData.magic_app_damage_per;
                attrs.Add(attr);
            }
            if (equipData.phy_anti_app_damage_per != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.PHY_ANTI_APP_DAMAGE_PER;
                attr.val = equipData.phy_anti_app_damage_per;
                attrs.Add(attr);
            }
            if (equipData.magic_anti_app_damage_per != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.MAGIC_ANTI_APP_DAMAGE_PER;
                attr.val = equipData.magic_anti_app_damage_per;
                attrs.Add(attr);
            }

            // Speed percentages close the base list. After this block, attrs holds every non-zero
            // base stat of the template, plus whatever the caller passed in.
            if (equipData.attack_speed_per != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.ATTACK_SPEED_PER;
                attr.val = equipData.attack_speed_per;
                attrs.Add(attr);
            }
            if (equipData.move_speed_per != 0)
            {
                EquipAttr attr = new EquipAttr();
                attr.type = (int)AttrIndex.MOVE_SPEED_PER;
                attr.val = equipData.move_speed_per;
                attrs.Add(attr);
            }
            // A level of 0 or below leaves the base values untouched and skips the upgrade table
            // lookup altogether.
            if (upgrade_level <= 0) return;

            //强化加值
            var upgradeData = Lannono.DataMgr.Wrapper.EquipUpgradeHash.GetUnit(upgrade_level, equipData.level);
            // The upgrade row is looked up by strengthen level and the template's own level, not
            // by data_id. It is then applied to every entry in attrs, including any the caller
            // placed there before the call. So calling the amulet or wing helpers first and this
            // method second would scale their bonuses too. In both modes the product of val and
            // addition_per is formed before dividing by Constant.TenThousand.
            foreach(var i in attrs)
            {
                if (bDelta)
                {
                    // Delta mode keeps only the gain, replacing val with what strengthening adds.
                    // If Constant.TenThousand were 10000, a base of 200 with addition_value 15 and
                    // addition_per 500 would become 15 + 200*500/10000 = 25.
                    i.val = upgradeData.addition_value + i.val * upgradeData.addition_per / Constant.TenThousand;
                }
                else
                {
                    // Full mode keeps the base and adds the gain, so the same inputs give 200 + 15
                    // + 10 = 225. Every entry receives the same flat addition_value whatever its
                    // type.
                    i.val = i.val + upgradeData.addition_value + i.val * upgradeData.addition_per / Constant.TenThousand;
                }
            }
            
        }

        /// <summary>
        /// Merges an amulet's per-level bonus into attrs. For each non-zero field, the first entry
        /// of that type is increased, or a new entry is appended when none exists. Nothing is
        /// cleared or scaled. The row is looked up by data_id and then upgrade_level, and if none
        /// exists attrs is left unchanged.
        /// </summary>
        public void GetAmuletUpgradeAttr(List<EquipAttr> attrs, int data_id, int upgrade_level)
        {
            var amuletUpgradeData = Lannono.DataMgr.Wrapper.AmuletUpgradeHash.GetUnit(data_id, upgrade_level);
            if (null == amuletUpgradeData)
            {
                return;
            }
            // Example: attrs holds STRENGTH 20 and the row has strength 5, so that entry becomes
            // 25. With no STRENGTH entry, a new one with val 5 is appended at the end of the list.
            if (amuletUpgradeData.strength != 0)
            {
                // Find returns the first entry whose type matches, or null. If attrs holds two
                // entries of one type, only the first is increased.
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.STRENGTH);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.STRENGTH;
                    new_attr.val = amuletUpgradeData.strength;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.strength;
                }
                
            }
            // The same find-or-append step is used for agility. Zero fields leave the list
            // untouched, so a row with only a few stats set changes only those types.
            if (amuletUpgradeData.agility != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.AGILITY);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.AGILITY;
                    new_attr.val = amuletUpgradeData.agility;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.agility;
                }
            }
            if (amuletUpgradeData.spirit != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.SPIRIT);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.SPIRIT;
                    new_attr.val = amuletUpgradeData.spirit;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.spirit;
                }
            }
            if (amuletUpgradeData.magic != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC;
                    new_attr.val = amuletUpgradeData.magic;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.magic;
                }
            }
            // HP and MP bonuses are added flatly, with no percentage handling, even when the list
            // came from GetEquipAttrs after strengthening.
            if (amuletUpgradeData.hp != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.HP);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.HP;
                    new_attr.val = amuletUpgradeData.hp;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.hp;
                }
            }
            if (amuletUpgradeData.mp != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MP);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MP;
                    new_attr.val = amuletUpgradeData.mp;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.mp;
                }
            }
            // Recovery bonuses look up HP_RECOVERY and MP_RECOVERY, so they merge with the
            // recovery entries GetEquipAttrs writes from hp_recover and mp_recover.
            if (amuletUpgradeData.hp_recover != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.HP_RECOVERY);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.HP_RECOVERY;
                    new_attr.val = amuletUpgradeData.hp_recover;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.hp_recover;
                }
            }
            if (amuletUpgradeData.mp_recover != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MP_RECOVERY);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MP_RECOVERY;
                    new_attr.val = amuletUpgradeData.mp_recover;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.mp_recover;
                }
            }
            // The increment is applied to the EquipAttr object held in attrs, so the caller's list
            // sees the change without any reassignment.
            if (amuletUpgradeData.phy_attack != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_ATTACK);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_ATTACK;
                    new_attr.val = amuletUpgradeData.phy_attack;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.phy_attack;
                }
            }
            if (amuletUpgradeData.magic_attack != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_ATTACK);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_ATTACK;
                    new_attr.val = amuletUpgradeData.magic_attack;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.magic_attack;
                }
            }
            if (amuletUpgradeData.phy_defense != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_DEFENSE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_DEFENSE;
                    new_attr.val = amuletUpgradeData.phy_defense;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.phy_defense;
                }
            }
            if (amuletUpgradeData.magic_defense != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_DEFENSE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_DEFENSE;
                    new_attr.val = amuletUpgradeData.magic_defense;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.magic_defense;
                }
            }
            // Percentage fields are summed with whatever is already stored under the same type,
            // exactly like flat fields.
            if (amuletUpgradeData.phy_pen_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_PEN_PER);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_PEN_PER;
                    new_attr.val = amuletUpgradeData.phy_pen_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.phy_pen_per;
                }
            }
            if (amuletUpgradeData.magic_pen_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_PEN_PER);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_PEN_PER;
                    new_attr.val = amuletUpgradeData.magic_pen_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.magic_pen_per;
                }
            }
            if (amuletUpgradeData.anti_phy_pen_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.ANTI_PHY_PEN_PER);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.ANTI_PHY_PEN_PER;
                    new_attr.val = amuletUpgradeData.anti_phy_pen_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.anti_phy_pen_per;
                }
            }
            if (amuletUpgradeData.anti_magic_pen_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.ANTI_MAGIC_PEN_PER);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.ANTI_MAGIC_PEN_PER;
                    new_attr.val = amuletUpgradeData.anti_magic_pen_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.anti_magic_pen_per;
                }
            }
            
            // Crit fields each map to their own AttrIndex type, so flat crit damage and crit
            // damage _per stay apart in separate entries.
            if (amuletUpgradeData.phy_crit_damage != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_CRIT_DAMAGE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_CRIT_DAMAGE;
                    new_attr.val = amuletUpgradeData.phy_crit_damage;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.phy_crit_damage;
                }
            }
            if (amuletUpgradeData.magic_crit_damage != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_CRIT_DAMAGE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_CRIT_DAMAGE;
                    new_attr.val = amuletUpgradeData.magic_crit_damage;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.magic_crit_damage;
                }
            }
            if (amuletUpgradeData.anti_phy_crit_damage != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.ANTI_PHY_CRIT_DAMAGE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.ANTI_PHY_CRIT_DAMAGE;
                    new_attr.val = amuletUpgradeData.anti_phy_crit_damage;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.anti_phy_crit_damage;
                }
            }
            if (amuletUpgradeData.anti_magic_crit_damage != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.ANTI_MAGIC_CRIT_DAMAGE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.ANTI_MAGIC_CRIT_DAMAGE;
                    new_attr.val = amuletUpgradeData.anti_magic_crit_damage;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.anti_magic_crit_damage;
                }
            }
            if (amuletUpgradeData.phy_crit_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_CRIT_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_CRIT_RATE;
                    new_attr.val = amuletUpgradeData.phy_crit_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.phy_crit_rate;
                }
            }
            if (amuletUpgradeData.magic_crit_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_CRIT_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_CRIT_RATE;
                    new_attr.val = amuletUpgradeData.magic_crit_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.magic_crit_rate;
                }
            }
            if (amuletUpgradeData.anti_phy_crit_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.ANTI_PHY_CRIT_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.ANTI_PHY_CRIT_RATE;
                    new_attr.val = amuletUpgradeData.anti_phy_crit_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.anti_phy_crit_rate;
                }
            }
            if (amuletUpgradeData.anti_magic_crit_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.ANTI_MAGIC_CRIT_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.ANTI_MAGIC_CRIT_RATE;
                    new_attr.val = amuletUpgradeData.anti_magic_crit_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.anti_magic_crit_rate;
                }
            }

            // An appended entry becomes visible to Find calls later in the same run, but each type
            // is only handled once per call, so no type is added twice here.
            if (amuletUpgradeData.phy_crit_damage_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_CRIT_DAMAGE_PER);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_CRIT_DAMAGE_PER;
                    new_attr.val = amuletUpgradeData.phy_crit_damage_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.phy_crit_damage_per;
                }
            }
            if (amuletUpgradeData.magic_crit_damage_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_CRIT_DAMAGE_PER);
                if (null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_CRIT_DAMAGE_PER;
                    new_attr.val = amuletUpgradeData.magic_crit_damage_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.magic_crit_damage_per;
                }
            }

            if (amuletUpgradeData.anti_phy_crit_damage_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.ANTI_PHY_CRIT_DAMAGE_PER);
                if (null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.ANTI_PHY_CRIT_DAMAGE_PER;
                    new_attr.val = amuletUpgradeData.anti_phy_crit_damage_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.anti_phy_crit_damage_per;
                }
            }
            if (amuletUpgradeData.anti_magic_crit_damage_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.ANTI_MAGIC_CRIT_DAMAGE_PER);
                if (null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.ANTI_MAGIC_CRIT_DAMAGE_PER;
                    new_attr.val = amuletUpgradeData.anti_magic_crit_damage_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.anti_magic_crit_damage_per;
                }
            }

            // Focus and disperse follow, each searched for by type before anything is added.
            if (amuletUpgradeData.phy_focus != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_FOCUS);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_FOCUS;
                    new_attr.val = amuletUpgradeData.phy_focus;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.phy_focus;
                }
            }
            if (amuletUpgradeData.phy_disperse != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_DISPERSE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_DISPERSE;
                    new_attr.val = amuletUpgradeData.phy_disperse;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.phy_disperse;
                }
            }
            if (amuletUpgradeData.magic_focus != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_FOCUS);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_FOCUS;
                    new_attr.val = amuletUpgradeData.magic_focus;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.magic_focus;
                }
            }
            if (amuletUpgradeData.magic_disperse != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_DISPERSE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_DISPERSE;
                    new_attr.val = amuletUpgradeData.magic_disperse;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.magic_disperse;
                }
            }
            // Each Find scans the list from the start, so the cost grows with the number of
            // entries already present.
            if (amuletUpgradeData.phy_hit_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_HIT_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_HIT_RATE;
                    new_attr.val = amuletUpgradeData.phy_hit_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.phy_hit_rate;
                }
            }
            if (amuletUpgradeData.phy_dodge_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_DODGE_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_DODGE_RATE;
                    new_attr.val = amuletUpgradeData.phy_dodge_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.phy_dodge_rate;
                }
            }
            if (amuletUpgradeData.magic_hit_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_HIT_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_HIT_RATE;
                    new_attr.val = amuletUpgradeData.magic_hit_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.magic_hit_rate;
                }
            }
            if (amuletUpgradeData.magic_dodge_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_DODGE_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_DODGE_RATE;
                    new_attr.val = amuletUpgradeData.magic_dodge_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.magic_dodge_rate;
                }
            }
            // Block and break rates use the same merge rule. A list built without them simply
            // gains new entries at its end.
            if (amuletUpgradeData.phy_block_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_BLOCK_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_BLOCK_RATE;
                    new_attr.val = amuletUpgradeData.phy_block_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.phy_block_rate;
                }
            }
            if (amuletUpgradeData.magic_block_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_BLOCK_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_BLOCK_RATE;
                    new_attr.val = amuletUpgradeData.magic_block_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.magic_block_rate;
                }
            }
            if (amuletUpgradeData.phy_break_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_BREAK_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_BREAK_RATE;
                    new_attr.val = amuletUpgradeData.phy_break_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.phy_break_rate;
                }
            }
            if(amuletUpgradeData.magic_break_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_BREAK_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_BREAK_RATE;
                    new_attr.val = amuletUpgradeData.magic_break_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.magic_break_rate;
                }
            }
            // Applied-damage bonuses and their anti forms are merged the same way.
            if (amuletUpgradeData.phy_app_damage_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_APP_DAMAGE_PER);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_APP_DAMAGE_PER;
                    new_attr.val = amuletUpgradeData.phy_app_damage_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.phy_app_damage_per;
                }
            }
            if (amuletUpgradeData.magic_app_damage_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_APP_DAMAGE_PER);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_APP_DAMAGE_PER;
                    new_attr.val = amuletUpgradeData.magic_app_damage_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.magic_app_damage_per;
                }
            }
            if (amuletUpgradeData.phy_anti_app_damage_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_ANTI_APP_DAMAGE_PER);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_ANTI_APP_DAMAGE_PER;
                    new_attr.val = amuletUpgradeData.phy_anti_app_damage_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.phy_anti_app_damage_per;
                }
            }
            if (amuletUpgradeData.magic_anti_app_damage_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_ANTI_APP_DAMAGE_PER);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_ANTI_APP_DAMAGE_PER;
                    new_attr.val = amuletUpgradeData.magic_anti_app_damage_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.magic_anti_app_damage_per;
                }
            }

            // Speed bonuses are the last fields checked. After this, the list holds the combined
            // totals for every type the row touches.
            if (amuletUpgradeData.attack_speed_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.ATTACK_SPEED_PER);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.ATTACK_SPEED_PER;
                    new_attr.val = amuletUpgradeData.attack_speed_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.attack_speed_per;
                }
            }
            if (amuletUpgradeData.move_speed_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MOVE_SPEED_PER);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MOVE_SPEED_PER;
                    new_attr.val = amuletUpgradeData.move_speed_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += amuletUpgradeData.move_speed_per;
                }
            }
        }

        /// <summary>
        /// Does for wings what GetAmuletUpgradeAttr does for amulets, reading WingUpgradeHash
        /// instead. Every non-zero field is added to the first entry of its type or appended as a
        /// new entry, and a missing row leaves attrs unchanged.
        /// </summary>
        public void GetWingUpgradeAttr(List<EquipAttr> attrs, int data_id, int upgrade_level)
        {
            // Keyed by data_id then upgrade_level, the same argument order as the amulet table and
            // the reverse of the strengthen table lookup in GetEquipAttrs.
            var wingUpgradeData = Lannono.DataMgr.Wrapper.WingUpgradeHash.GetUnit(data_id, upgrade_level);
            if (null == wingUpgradeData)
            {
                return;
            }
            // Example: a STRENGTH entry of 25 and a wing strength of 8 give 33. Calling both
            // helpers on one list therefore sums the amulet and wing bonuses into the same
            // entries.
            if (wingUpgradeData.strength != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.STRENGTH);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.STRENGTH;
                    new_attr.val = wingUpgradeData.strength;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.strength;
                }
                
            }
            if (wingUpgradeData.agility != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.AGILITY);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.AGILITY;
                    new_attr.val = wingUpgradeData.agility;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.agility;
                }
            }
            if (wingUpgradeData.spirit != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.SPIRIT);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.SPIRIT;
                    new_attr.val = wingUpgradeData.spirit;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.spirit;
                }
            }
            if (wingUpgradeData.magic != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC;
                    new_attr.val = wingUpgradeData.magic;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.magic;
                }
            }
            // HP and MP are added as flat values here as well. No strengthen scaling applies
            // unless GetEquipAttrs is run on the list afterwards.
            if (wingUpgradeData.hp != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.HP);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.HP;
                    new_attr.val = wingUpgradeData.hp;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.hp;
                }
            }
            if (wingUpgradeData.mp != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MP);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MP;
                    new_attr.val = wingUpgradeData.mp;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.mp;
                }
            }
            if (wingUpgradeData.hp_recover != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.HP_RECOVERY);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.HP_RECOVERY;
                    new_attr.val = wingUpgradeData.hp_recover;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.hp_recover;
                }
            }
            if (wingUpgradeData.mp_recover != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MP_RECOVERY);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MP_RECOVERY;
                    new_attr.val = wingUpgradeData.mp_recover;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.mp_recover;
                }
            }
            // Attack and defence bonuses merge into existing entries by type, so the list keeps
            // one entry per type when it started that way.
            if (wingUpgradeData.phy_attack != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_ATTACK);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_ATTACK;
                    new_attr.val = wingUpgradeData.phy_attack;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.phy_attack;
                }
            }
            if (wingUpgradeData.magic_attack != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_ATTACK);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_ATTACK;
                    new_attr.val = wingUpgradeData.magic_attack;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.magic_attack;
                }
            }
            if (wingUpgradeData.phy_defense != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_DEFENSE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_DEFENSE;
                    new_attr.val = wingUpgradeData.phy_defense;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.phy_defense;
                }
            }
            if (wingUpgradeData.magic_defense != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_DEFENSE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_DEFENSE;
                    new_attr.val = wingUpgradeData.magic_defense;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.magic_defense;
                }
            }
            // Penetration percentages are summed raw with the values already present.
            if (wingUpgradeData.phy_pen_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_PEN_PER);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_PEN_PER;
                    new_attr.val = wingUpgradeData.phy_pen_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.phy_pen_per;
                }
            }
            if (wingUpgradeData.magic_pen_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_PEN_PER);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_PEN_PER;
                    new_attr.val = wingUpgradeData.magic_pen_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.magic_pen_per;
                }
            }
            if (wingUpgradeData.anti_phy_pen_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.ANTI_PHY_PEN_PER);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.ANTI_PHY_PEN_PER;
                    new_attr.val = wingUpgradeData.anti_phy_pen_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.anti_phy_pen_per;
                }
            }
            if (wingUpgradeData.anti_magic_pen_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.ANTI_MAGIC_PEN_PER);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.ANTI_MAGIC_PEN_PER;
                    new_attr.val = wingUpgradeData.anti_magic_pen_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.anti_magic_pen_per;
                }
            }
            
            // Crit damage, crit rate and their anti forms each use their own type code, matching
            // the codes GetEquipAttrs writes.
            if (wingUpgradeData.phy_crit_damage != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_CRIT_DAMAGE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_CRIT_DAMAGE;
                    new_attr.val = wingUpgradeData.phy_crit_damage;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.phy_crit_damage;
                }
            }
            if (wingUpgradeData.magic_crit_damage != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_CRIT_DAMAGE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_CRIT_DAMAGE;
                    new_attr.val = wingUpgradeData.magic_crit_damage;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.magic_crit_damage;
                }
            }
            if (wingUpgradeData.anti_phy_crit_damage != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.ANTI_PHY_CRIT_DAMAGE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.ANTI_PHY_CRIT_DAMAGE;
                    new_attr.val = wingUpgradeData.anti_phy_crit_damage;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.anti_phy_crit_damage;
                }
            }
            if (wingUpgradeData.anti_magic_crit_damage != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.ANTI_MAGIC_CRIT_DAMAGE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.ANTI_MAGIC_CRIT_DAMAGE;
                    new_attr.val = wingUpgradeData.anti_magic_crit_damage;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.anti_magic_crit_damage;
                }
            }
            if (wingUpgradeData.phy_crit_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_CRIT_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_CRIT_RATE;
                    new_attr.val = wingUpgradeData.phy_crit_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.phy_crit_rate;
                }
            }
            if (wingUpgradeData.magic_crit_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_CRIT_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_CRIT_RATE;
                    new_attr.val = wingUpgradeData.magic_crit_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.magic_crit_rate;
                }
            }
            if (wingUpgradeData.anti_phy_crit_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.ANTI_PHY_CRIT_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.ANTI_PHY_CRIT_RATE;
                    new_attr.val = wingUpgradeData.anti_phy_crit_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.anti_phy_crit_rate;
                }
            }
            if (wingUpgradeData.anti_magic_crit_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.ANTI_MAGIC_CRIT_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.ANTI_MAGIC_CRIT_RATE;
                    new_attr.val = wingUpgradeData.anti_magic_crit_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.anti_magic_crit_rate;
                }
            }

            // The crit damage _per fields merge separately from the flat crit damage fields above.
            if (wingUpgradeData.phy_crit_damage_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_CRIT_DAMAGE_PER);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_CRIT_DAMAGE_PER;
                    new_attr.val = wingUpgradeData.phy_crit_damage_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.phy_crit_damage_per;
                }
            }
            if (wingUpgradeData.magic_crit_damage_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_CRIT_DAMAGE_PER);
                if (null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_CRIT_DAMAGE_PER;
                    new_attr.val = wingUpgradeData.magic_crit_damage_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.magic_crit_damage_per;
                }
            }

            if (wingUpgradeData.anti_phy_crit_damage_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.ANTI_PHY_CRIT_DAMAGE_PER);
                if (null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.ANTI_PHY_CRIT_DAMAGE_PER;
                    new_attr.val = wingUpgradeData.anti_phy_crit_damage_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.anti_phy_crit_damage_per;
                }
            }
            if (wingUpgradeData.anti_magic_crit_damage_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.ANTI_MAGIC_CRIT_DAMAGE_PER);
                if (null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.ANTI_MAGIC_CRIT_DAMAGE_PER;
                    new_attr.val = wingUpgradeData.anti_magic_crit_damage_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.anti_magic_crit_damage_per;
                }
            }

            // Focus and disperse bonuses follow the same find-or-append rule.
            if (wingUpgradeData.phy_focus != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_FOCUS);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_FOCUS;
                    new_attr.val = wingUpgradeData.phy_focus;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.phy_focus;
                }
            }
            if (wingUpgradeData.phy_disperse != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_DISPERSE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_DISPERSE;
                    new_attr.val = wingUpgradeData.phy_disperse;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.phy_disperse;
                }
            }
            if (wingUpgradeData.magic_focus != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_FOCUS);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_FOCUS;
                    new_attr.val = wingUpgradeData.magic_focus;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.magic_focus;
                }
            }
            if (wingUpgradeData.magic_disperse != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_DISPERSE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_DISPERSE;
                    new_attr.val = wingUpgradeData.magic_disperse;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.magic_disperse;
                }
            }
            // Hit and dodge rates for both damage kinds are merged in physical-then-magic order.
            if (wingUpgradeData.phy_hit_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_HIT_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_HIT_RATE;
                    new_attr.val = wingUpgradeData.phy_hit_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.phy_hit_rate;
                }
            }
            if (wingUpgradeData.phy_dodge_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_DODGE_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_DODGE_RATE;
                    new_attr.val = wingUpgradeData.phy_dodge_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.phy_dodge_rate;
                }
            }
            if (wingUpgradeData.magic_hit_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_HIT_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_HIT_RATE;
                    new_attr.val = wingUpgradeData.magic_hit_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.magic_hit_rate;
                }
            }
            if (wingUpgradeData.magic_dodge_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_DODGE_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_DODGE_RATE;
                    new_attr.val = wingUpgradeData.magic_dodge_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.magic_dodge_rate;
                }
            }
            // Block and break rates: a type absent from attrs gains a new entry carrying just the
            // wing value.
            if (wingUpgradeData.phy_block_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_BLOCK_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_BLOCK_RATE;
                    new_attr.val = wingUpgradeData.phy_block_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.phy_block_rate;
                }
            }
            if (wingUpgradeData.magic_block_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_BLOCK_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_BLOCK_RATE;
                    new_attr.val = wingUpgradeData.magic_block_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.magic_block_rate;
                }
            }
            if (wingUpgradeData.phy_break_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_BREAK_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_BREAK_RATE;
                    new_attr.val = wingUpgradeData.phy_break_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.phy_break_rate;
                }
            }
            if(wingUpgradeData.magic_break_rate != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_BREAK_RATE);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_BREAK_RATE;
                    new_attr.val = wingUpgradeData.magic_break_rate;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.magic_break_rate;
                }
            }
            // Applied-damage bonuses and their anti forms are added to any entries already there.
            if (wingUpgradeData.phy_app_damage_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_APP_DAMAGE_PER);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_APP_DAMAGE_PER;
                    new_attr.val = wingUpgradeData.phy_app_damage_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.phy_app_damage_per;
                }
            }
            if (wingUpgradeData.magic_app_damage_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_APP_DAMAGE_PER);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_APP_DAMAGE_PER;
                    new_attr.val = wingUpgradeData.magic_app_damage_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.magic_app_damage_per;
                }
            }
            if (wingUpgradeData.phy_anti_app_damage_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.PHY_ANTI_APP_DAMAGE_PER);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.PHY_ANTI_APP_DAMAGE_PER;
                    new_attr.val = wingUpgradeData.phy_anti_app_damage_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.phy_anti_app_damage_per;
                }
            }
            if (wingUpgradeData.magic_anti_app_damage_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MAGIC_ANTI_APP_DAMAGE_PER);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MAGIC_ANTI_APP_DAMAGE_PER;
                    new_attr.val = wingUpgradeData.magic_anti_app_damage_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.magic_anti_app_damage_per;
                }
            }

            // Speed percentages are merged last; zero values change nothing.
            if (wingUpgradeData.attack_speed_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.ATTACK_SPEED_PER);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.ATTACK_SPEED_PER;
                    new_attr.val = wingUpgradeData.attack_speed_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.attack_speed_per;
                }
            }
            if (wingUpgradeData.move_speed_per != 0)
            {
                EquipAttr attr = attrs.Find(x => x.type == (int)AttrIndex.MOVE_SPEED_PER);
                if(null == attr)
                {
                    EquipAttr new_attr = new EquipAttr();
                    new_attr.type = (int)AttrIndex.MOVE_SPEED_PER;
                    new_attr.val = wingUpgradeData.move_speed_per;
                    attrs.Add(new_attr);
                }
                else
                {
                    attr.val += wingUpgradeData.move_speed_per;
                }
            }
        }
    }
}
