// Stand-in for the game server: shops (goods bought per role, buying, gold to bind gold), the market and face-to-face trade.
using System;
using System.Collections.Generic;
using Herm;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using ProtoBuf;

namespace GameServer
{
    public partial class Server
    {
        // The shops' goods (GeneralShopHash) and the settings (MiscHash) the trade rules read.
        private static readonly Lazy<List<GeneralShopData>> _shopRows = new Lazy<List<GeneralShopData>>(() => ServerData.Read<GeneralShopData>("GeneralShopHash"));
        private static readonly Lazy<Dictionary<string, int>> _misc = new Lazy<Dictionary<string, int>>(() =>
        {
            Dictionary<string, int> rows = new Dictionary<string, int>();
            foreach (MiscData row in ServerData.Read<MiscData>("MiscHash"))
            {
                rows[row.key] = row.value;
            }
            return rows;
        });

        // The money of a new role (the server's own rule): gold, diamonds and bind gold to shop and list goods with.
        private static readonly int[][] _starterMoney = { new[] { (int)MoneyType.MtGold, 1000 }, new[] { (int)MoneyType.MtDiamondBind, 100 },
                                                          new[] { (int)MoneyType.MtCoupon, 100 } };

        // Per role and shop: the goods it has bought there (count per goods index).
        private readonly Dictionary<ulong, Dictionary<int, ShopGetRes>> _bought = new Dictionary<ulong, Dictionary<int, ShopGetRes>>();

        private static void GiveStarterMoney(Role role)
        {
            foreach (int[] money in _starterMoney)
            {
                AddMoney(role, money[0], money[1]);
            }
        }

        private static long MoneyOf(Role role, int type)
        {
            MoneyInfo money = role.Info.money_infos.Find(m => m.m_type == type);
            return money == null ? 0 : money.m_val;
        }

        // The role's money again (RoleInfoTrap: the top bars and the gain prompts read it), with the status err.
        private static void SendMoney(Session session, Role role, int err = 0)
        {
            RoleInfoTrap trap = new RoleInfoTrap();
            trap.role_infos.Add(role.Info);
            Send(session, MsgNo.RoleInfoTrap, trap, 0, err);
        }

        // count of the item dataId enters the role's bag: money items (classify 0) add to that money, equipment
        // comes as one piece each (EquipTrap), any other item as a new stack (ItemAddTrap).
        private void GiveItem(Session session, Role role, int dataId, int count, bool bind)
        {
            EquipData equipRow;
            if (_itemRows.Value[dataId].classify == 0)
            {
                AddMoney(role, dataId, count);
            }
            else if (_equipRows.Value.TryGetValue(dataId, out equipRow))
            {
                for (int i = 0; i < count; i++)
                {
                    EquipTrap equip = NewEquip(equipRow);
                    equip.info.item_info.is_bind = bind;
                    role.Equips.Add(equip);
                    Send(session, MsgNo.EquipTrap, equip, role.Id);
                }
            }
            else
            {
                ItemInfo item = NewItem(dataId, count);
                item.is_bind = bind;
                role.Items.Add(item);
                ItemAddTrap add = new ItemAddTrap();
                add.item_infos.Add(item);
                Send(session, MsgNo.ItemAddTrap, add);
            }
        }

        private ShopGetRes Bought(Role role, int shopId)
        {
            Dictionary<int, ShopGetRes> shops;
            if (!_bought.TryGetValue(role.Id, out shops))
            {
                shops = new Dictionary<int, ShopGetRes>();
                _bought.Add(role.Id, shops);
            }
            ShopGetRes shop;
            if (!shops.TryGetValue(shopId, out shop))
            {
                shop = new ShopGetRes();
                shop.shop_id = shopId;
                shops.Add(shopId, shop);
            }
            return shop;
        }

        // ShopGetReq -> ShopGetRes: the goods of the shop the role has bought, with their counts.
        private void OnShopGetReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            Send(session, MsgNo.ShopGetRes, Bought(role, mb.GetValue<ShopGetReq>(MsgNo.ShopGetReq).shop_id));
        }

        // NPCShopBuyReq -> the price leaves the role's money (RoleInfoTrap), the goods enter the bag, then
        // NPCShopBuyRes with the count bought. Goods the shop does not sell, a count beyond the daily limit, or
        // a price above the money held are refused: count 0, status ERR_SYSTEM or MoneyUnenough.
        private void OnNPCShopBuyReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            NPCShopBuyReq req = mb.GetValue<NPCShopBuyReq>(MsgNo.NPCShopBuyReq);
            NPCShopBuyRes res = new NPCShopBuyRes();
            res.shop_id = req.shop_id;
            res.goods_data_idx = req.goods_data_idx;
            GeneralShopData row = _shopRows.Value.Find(r => r.id == req.shop_id && r.goods_idx == req.goods_data_idx);
            ShopGetRes bought = Bought(role, req.shop_id);
            GoodsInfo goods = bought.goods_infos.Find(g => g.goods_idx == req.goods_data_idx);
            int before = goods == null ? 0 : goods.bought_num;
            if (row == null || req.count <= 0 || (row.max_day_num > 0 && before + req.count > row.max_day_num))
            {
                Send(session, MsgNo.NPCShopBuyRes, res, 0, (int)ErrorCode.ERR_SYSTEM);
                return;
            }
            long cost = (long)row.price.val * req.count;
            if (MoneyOf(role, row.price.type) < cost)
            {
                Send(session, MsgNo.NPCShopBuyRes, res, 0, (int)ErrorCode.MoneyUnenough);
                return;
            }
            AddMoney(role, row.price.type, -cost);
            GiveItem(session, role, row.item, req.count, row.is_bind);
            SendMoney(session, role);
            if (goods == null)
            {
                goods = new GoodsInfo();
                goods.goods_idx = row.goods_idx;
                bought.goods_infos.Add(goods);
            }
            goods.bought_num += req.count;
            res.count = req.count;
            Send(session, MsgNo.NPCShopBuyRes, res);
        }

        // RoleGoldToBindGoldReq -> trans_gold_val gold becomes bind gold at the GoldToBindGold rate (thousandths),
        // rounded down; the money is sent again (RoleInfoTrap). More gold than held is refused (MoneyUnenough).
        private void OnRoleGoldToBindGoldReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            long gold = mb.GetValue<RoleGoldToBindGoldReq>(MsgNo.RoleGoldToBindGoldReq).trans_gold_val;
            if (gold <= 0 || MoneyOf(role, (int)MoneyType.MtGold) < gold)
            {
                SendMoney(session, role, (int)ErrorCode.MoneyUnenough);
                return;
            }
            AddMoney(role, (int)MoneyType.MtGold, -gold);
            AddMoney(role, (int)MoneyType.MtCoupon, gold * _misc.Value["GoldToBindGold"] / 1000);
            SendMoney(session, role);
        }

        // The market: every listing (sold ones stay until their seller collects the income), and each role's log.
        private readonly List<ExchangeInfo> _listings = new List<ExchangeInfo>();
        private readonly Dictionary<ulong, List<ExchangeLogInfo>> _tradeLogs = new Dictionary<ulong, List<ExchangeLogInfo>>();
        // The pieces of equipment on sale, under their listing's id: each goes back, or to its buyer, as it was.
        private readonly Dictionary<ulong, EquipTrap> _listedEquips = new Dictionary<ulong, EquipTrap>();

        // How long a listing stays on sale (the server's own rule).
        private const long ListingSeconds = 24 * 3600;

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        private void Log(ulong roleId, ExchangeInfo info, bool isBuy)
        {
            List<ExchangeLogInfo> log;
            if (!_tradeLogs.TryGetValue(roleId, out log))
            {
                log = new List<ExchangeLogInfo>();
                _tradeLogs.Add(roleId, log);
            }
            ExchangeLogInfo entry = new ExchangeLogInfo();
            entry.info = info;
            entry.is_buy = isBuy;
            log.Add(entry);
        }

        // What the listing holds enters the role's bag: its piece of equipment as it was listed, new to the bag as
        // GiveItem's pieces are (EquipTrap), or count of its item.
        private void GiveListed(Session session, Role role, ExchangeInfo listing, int count)
        {
            EquipTrap equip;
            if (_listedEquips.Remove(listing.item_info.id, out equip))
            {
                equip.info.item_info.is_new = true;
                role.Equips.Add(equip);
                Send(session, MsgNo.EquipTrap, equip, role.Id);
            }
            else
            {
                GiveItem(session, role, listing.item_info.data_id, count, false);
            }
        }

        // ExchangeListReq -> ExchangeListRes: the listings on sale whose item (or equipment) is of the ItemHash classify
        // asked (0: all): the buy tab's equipment menus ask 1, its Effect menu 12 (the wing).
        private void OnExchangeListReq(Session session, MsgBody mb)
        {
            int type = mb.GetValue<ExchangeListReq>(MsgNo.ExchangeListReq).type;
            ExchangeListRes res = new ExchangeListRes();
            res.server_time = Now();
            res.infos.AddRange(_listings.FindAll(l => !l.sold && (type == 0 || _itemRows.Value[l.item_info.data_id].classify == type)));
            Send(session, MsgNo.ExchangeListRes, res);
        }

        // ExchangeListSelfReq (no body) -> ExchangeListSelfRes: the role's own listings, sold or not.
        private void OnExchangeListSelfReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            ExchangeListRes res = new ExchangeListRes();
            res.server_time = Now();
            res.infos.AddRange(_listings.FindAll(l => l.role_id == role.Id));
            Send(session, MsgNo.ExchangeListSelfRes, res);
        }

        // ExchangeListLogReq (no body) -> ExchangeListLogRes: what the role bought and sold.
        private void OnExchangeListLogReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            ExchangeListLogRes res = new ExchangeListLogRes();
            List<ExchangeLogInfo> log;
            if (_tradeLogs.TryGetValue(role.Id, out log))
            {
                res.log_infos.AddRange(log);
            }
            Send(session, MsgNo.ExchangeListLogRes, res);
        }

        // ExchangePutOnReq -> count of the bag item leaves the bag into a new listing at the unit price asked, or an
        // unworn piece of equipment (count 1) leaves the equipment (TakeEquip) into a listing of its own id that
        // carries its strengthening and refine lines (equip_info); the fee (exchange_factorage percent of the whole
        // price, rounded up, in bind gold) is paid, then ExchangePutOnRes. An item or unworn piece not held, a count
        // above the stack, exchange_max_count unsold listings, or a fee above the bind gold held is refused
        // (ERR_SYSTEM, MoneyUnenough).
        private void OnExchangePutOnReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            ExchangePutOnReq req = mb.GetValue<ExchangePutOnReq>(MsgNo.ExchangePutOnReq);
            EquipTrap equip = role.Grids.Exists(g => g.equip_id == req.item_id) ? null : role.Equips.Find(e => e.info.item_info.id == req.item_id);
            ItemInfo item = equip != null ? equip.info.item_info : role.Items.Find(i => i.id == req.item_id);
            if (item == null || req.count <= 0 || req.count > item.overlap_count || req.price == null || req.price.m_val <= 0 ||
                _listings.FindAll(l => l.role_id == role.Id && !l.sold).Count >= _misc.Value["exchange_max_count"])
            {
                Send(session, MsgNo.ExchangePutOnRes, null, 0, (int)ErrorCode.ERR_SYSTEM);
                return;
            }
            long fee = (req.price.m_val * req.count * _misc.Value["exchange_factorage"] + 99) / 100;
            if (MoneyOf(role, (int)MoneyType.MtCoupon) < fee)
            {
                Send(session, MsgNo.ExchangePutOnRes, null, 0, (int)ErrorCode.MoneyUnenough);
                return;
            }
            AddMoney(role, (int)MoneyType.MtCoupon, -fee);
            ExchangeInfo info = new ExchangeInfo();
            if (equip != null)
            {
                TakeEquip(session, role, equip);
                _listedEquips.Add(item.id, equip);
                info.item_info = Serializer.DeepClone(item);
                info.equip_info = Serializer.DeepClone(equip.info.equip_spec_info);
            }
            else
            {
                TakeItem(session, role, item, req.count);
                info.item_info = NewItem(item.data_id, req.count);
            }
            SendMoney(session, role);
            info.item_info.is_new = false;
            info.price = req.price;
            info.role_id = role.Id;
            info.expire_time = Now() + ListingSeconds;
            _listings.Add(info);
            ExchangePutOnRes res = new ExchangePutOnRes();
            res.info = info;
            res.server_time = Now();
            Send(session, MsgNo.ExchangePutOnRes, res);
        }

        // ExchangeBuyReq -> the buyer pays count times the unit price (RoleInfoTrap) and gets the items, or the listed
        // piece of equipment as it was (EquipTrap), the bought part becomes a sold listing of the seller (its income to
        // collect), both logs record it, then ExchangeBuyRes. A listing gone or sold, a count above it, or a price above
        // the money held is refused with the money as it stands and the status ERR_SYSTEM or MoneyUnenough (the buy
        // answer's handler reads no status: it would report a purchase).
        private void OnExchangeBuyReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            IdCount want = mb.GetValue<ExchangeBuyReq>(MsgNo.ExchangeBuyReq).buy_info;
            ExchangeInfo listing = _listings.Find(l => l.item_info.id == want.id && !l.sold);
            if (listing == null || want.count <= 0 || want.count > listing.item_info.overlap_count)
            {
                SendMoney(session, role, (int)ErrorCode.ERR_SYSTEM);
                return;
            }
            long cost = listing.price.m_val * want.count;
            if (MoneyOf(role, listing.price.m_type) < cost)
            {
                SendMoney(session, role, (int)ErrorCode.MoneyUnenough);
                return;
            }
            AddMoney(role, listing.price.m_type, -cost);
            GiveListed(session, role, listing, want.count);
            SendMoney(session, role);

            ExchangeInfo sold = listing;
            if (want.count < listing.item_info.overlap_count)
            {
                listing.item_info.overlap_count -= want.count;
                sold = new ExchangeInfo();
                sold.item_info = NewItem(listing.item_info.data_id, want.count);
                sold.price = listing.price;
                sold.role_id = listing.role_id;
                sold.expire_time = listing.expire_time;
                _listings.Add(sold);
            }
            sold.sold = true;
            sold.buyer_id = role.Id;
            sold.sell_time = Now();
            Log(role.Id, sold, true);
            Log(sold.role_id, sold, false);
            ExchangeBuyRes res = new ExchangeBuyRes();
            res.buy_info = want;
            Send(session, MsgNo.ExchangeBuyRes, res);
        }

        // ExchangePullOffReq -> the role's listing leaves the market: an unsold one goes back to the bag (a piece of
        // equipment as it was), a sold one pays its income less the exchange_tax_rate (ten-thousandths) into the money
        // (RoleInfoTrap); then ExchangePullOffRes. A listing that is not the role's is refused (ERR_SYSTEM).
        private void OnExchangePullOffReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            ulong id = mb.GetValue<ExchangePullOffReq>(MsgNo.ExchangePullOffReq).item_id;
            ExchangePullOffRes res = new ExchangePullOffRes();
            res.item_id = id;
            ExchangeInfo listing = _listings.Find(l => l.item_info.id == id && l.role_id == role.Id);
            if (listing == null)
            {
                Send(session, MsgNo.ExchangePullOffRes, res, 0, (int)ErrorCode.ERR_SYSTEM);
                return;
            }
            _listings.Remove(listing);
            if (listing.sold)
            {
                long income = listing.price.m_val * listing.item_info.overlap_count;
                AddMoney(role, listing.price.m_type, income - income * _misc.Value["exchange_tax_rate"] / 10000);
                SendMoney(session, role);
            }
            else
            {
                GiveListed(session, role, listing, listing.item_info.overlap_count);
            }
            Send(session, MsgNo.ExchangePullOffRes, res);
        }

        // A face-to-face trade between two playing roles: what each offers (diamonds, the money the client checks an
        // offer against, and bag items), and whether each has locked and entered. Kept under both roles' ids from the
        // request on.
        private class Swap
        {
            public Role Starter;
            public Role Target;
            public bool Agreed;
            public readonly Dictionary<ulong, FTFSwapUpdateGoodsTrap> Offers = new Dictionary<ulong, FTFSwapUpdateGoodsTrap>();
            public readonly HashSet<ulong> Locked = new HashSet<ulong>();
            public readonly HashSet<ulong> Entered = new HashSet<ulong>();

            public Role Other(Role role)
            {
                return role == Starter ? Target : Starter;
            }
        }

        private readonly Dictionary<ulong, Swap> _swaps = new Dictionary<ulong, Swap>();

        // The agreed trade the role is in, or null.
        private Swap SwapOf(Role role)
        {
            Swap swap;
            return role != null && _swaps.TryGetValue(role.Id, out swap) && swap.Agreed ? swap : null;
        }

        // Sends msg to the role if it is playing.
        private void SendTo(Role role, int id, object msg)
        {
            Session session = SessionOf(role.Id);
            if (session != null)
            {
                Send(session, id, msg);
            }
        }

        private void EndSwap(Swap swap, int id)
        {
            _swaps.Remove(swap.Starter.Id);
            _swaps.Remove(swap.Target.Id);
            SendTo(swap.Starter, id, null);
            SendTo(swap.Target, id, null);
        }

        // FTFSwapStartUpReq -> FTFSwapStartUpTrap to the role asked, if it plays and trades with no one; else the
        // asker is answered as refused (FTFSwapAgreeTrap, agree false).
        private void OnFTFSwapStartUpReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            if (role == null)
            {
                return;
            }
            Role target;
            _roles.TryGetValue(mb.GetValue<FTFSwapStartUpReq>(MsgNo.FTFSwapStartUpReq).user2_id, out target);
            if (target == null || target == role || SessionOf(target.Id) == null || _swaps.ContainsKey(role.Id) || _swaps.ContainsKey(target.Id))
            {
                FTFSwapAgreeTrap refused = new FTFSwapAgreeTrap();
                refused.user2_id = target == null ? 0 : target.Id;
                refused.user2_name = target == null ? "" : target.Info.name;
                Send(session, MsgNo.FTFSwapAgreeTrap, refused);
                return;
            }
            Swap swap = new Swap();
            swap.Starter = role;
            swap.Target = target;
            _swaps[role.Id] = swap;
            _swaps[target.Id] = swap;
            FTFSwapStartUpTrap trap = new FTFSwapStartUpTrap();
            trap.user1_id = role.Id;
            SendTo(target, MsgNo.FTFSwapStartUpTrap, trap);
        }

        // FTFSwapAgreeReq -> agreed: FTFSwapAgreeRes to the role asked and FTFSwapAgreeTrap to the asker, the trade
        // is open; refused: the request is dropped and the asker told (FTFSwapAgreeTrap, agree false).
        private void OnFTFSwapAgreeReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            FTFSwapAgreeReq req = mb.GetValue<FTFSwapAgreeReq>(MsgNo.FTFSwapAgreeReq);
            Swap swap;
            if (role == null || !_swaps.TryGetValue(role.Id, out swap) || swap.Agreed || swap.Target != role || swap.Starter.Id != req.user1_id)
            {
                return;
            }
            FTFSwapAgreeTrap trap = new FTFSwapAgreeTrap();
            trap.user2_id = role.Id;
            trap.user2_name = role.Info.name;
            trap.agree = req.agree;
            if (!req.agree)
            {
                _swaps.Remove(swap.Starter.Id);
                _swaps.Remove(role.Id);
                SendTo(swap.Starter, MsgNo.FTFSwapAgreeTrap, trap);
                return;
            }
            swap.Agreed = true;
            FTFSwapAgreeRes res = new FTFSwapAgreeRes();
            res.user1_id = swap.Starter.Id;
            res.agree = true;
            Send(session, MsgNo.FTFSwapAgreeRes, res);
            SendTo(swap.Starter, MsgNo.FTFSwapAgreeTrap, trap);
        }

        // FTFSwapUpdateGoodsReq -> the role's offer changes: an add puts count of a bag item in it (an item not held,
        // already offered or beyond ftfswap_max_item, or a count above its stack, is left out) and sets the diamonds
        // offered (at most the diamonds held), a minus takes the item out. FTFSwapUpdateGoodsRes to the role, the offer
        // (FTFSwapUpdateGoodsTrap) to both. Nothing changes once the role has locked.
        private void OnFTFSwapUpdateGoodsReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            Swap swap = SwapOf(role);
            if (swap == null || swap.Locked.Contains(role.Id))
            {
                return;
            }
            FTFSwapUpdateGoodsReq req = mb.GetValue<FTFSwapUpdateGoodsReq>(MsgNo.FTFSwapUpdateGoodsReq);
            FTFSwapUpdateGoodsTrap offer;
            if (!swap.Offers.TryGetValue(role.Id, out offer))
            {
                offer = new FTFSwapUpdateGoodsTrap();
                offer.user_id = role.Id;
                swap.Offers.Add(role.Id, offer);
            }
            ItemInfo item = role.Items.Find(i => i.id == req.item_id);
            switch ((Lannono.Logic.Trade.FTFSwap.SwapOpType)req.opType)
            {
                case Lannono.Logic.Trade.FTFSwap.SwapOpType.SOT_Add:
                    offer.money = (uint)Math.Min(req.money, MoneyOf(role, (int)MoneyType.MtDiamondBind));
                    if (item != null && req.item_count > 0 && req.item_count <= item.overlap_count &&
                        !offer.items.Exists(e => e.item_info.id == item.id) && offer.items.Count < _misc.Value["ftfswap_max_item"])
                    {
                        EquipInfo offered = new EquipInfo();
                        offered.item_info = new ItemInfo();
                        offered.item_info.id = item.id;
                        offered.item_info.data_id = item.data_id;
                        offered.item_info.overlap_count = (int)req.item_count;
                        offered.item_info.is_bind = item.is_bind;
                        offer.items.Add(offered);
                    }
                    break;
                case Lannono.Logic.Trade.FTFSwap.SwapOpType.SOT_Minus:
                    offer.items.RemoveAll(e => e.item_info.id == req.item_id);
                    break;
            }
            Send(session, MsgNo.FTFSwapUpdateGoodsRes, null);
            Send(session, MsgNo.FTFSwapUpdateGoodsTrap, offer);
            SendTo(swap.Other(role), MsgNo.FTFSwapUpdateGoodsTrap, offer);
        }

        // FTFSwapLockReq (no body) -> the role's offer is fixed: FTFSwapLockRes to it, FTFSwapLockTrap to the other.
        private void OnFTFSwapLockReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            Swap swap = SwapOf(role);
            if (swap == null || !swap.Locked.Add(role.Id))
            {
                return;
            }
            Send(session, MsgNo.FTFSwapLockRes, null);
            SendTo(swap.Other(role), MsgNo.FTFSwapLockTrap, null);
        }

        // FTFSwapEnterReq, both sides locked -> FTFSwapEnterRes to the role, FTFSwapEnterTrap to the other. Once both
        // have entered, each offer goes to the other side (items out of one bag into the other, diamonds from one
        // to the other) and both get FTFSwapEnddingTrap; an offer no longer held cancels the trade (FTFSwapCancelTrap).
        private void OnFTFSwapEnterReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            Swap swap = SwapOf(role);
            if (swap == null || swap.Locked.Count < 2 || !swap.Entered.Add(role.Id))
            {
                return;
            }
            Send(session, MsgNo.FTFSwapEnterRes, null);
            SendTo(swap.Other(role), MsgNo.FTFSwapEnterTrap, null);
            if (swap.Entered.Count < 2)
            {
                return;
            }
            Role[] sides = { swap.Starter, swap.Target };
            foreach (Role side in sides)
            {
                FTFSwapUpdateGoodsTrap offer;
                if (swap.Offers.TryGetValue(side.Id, out offer) && (MoneyOf(side, (int)MoneyType.MtDiamondBind) < offer.money ||
                    !offer.items.TrueForAll(e => side.Items.Exists(i => i.id == e.item_info.id && i.overlap_count >= e.item_info.overlap_count))))
                {
                    EndSwap(swap, MsgNo.FTFSwapCancelTrap);
                    return;
                }
            }
            foreach (Role side in sides)
            {
                FTFSwapUpdateGoodsTrap offer;
                if (!swap.Offers.TryGetValue(side.Id, out offer))
                {
                    continue;
                }
                Role other = swap.Other(side);
                foreach (EquipInfo offered in offer.items)
                {
                    ItemInfo item = side.Items.Find(i => i.id == offered.item_info.id);
                    TakeItem(SessionOf(side.Id), side, item, offered.item_info.overlap_count);
                    GiveItem(SessionOf(other.Id), other, item.data_id, offered.item_info.overlap_count, item.is_bind);
                }
                AddMoney(side, (int)MoneyType.MtDiamondBind, -offer.money);
                AddMoney(other, (int)MoneyType.MtDiamondBind, offer.money);
            }
            foreach (Role side in sides)
            {
                SendMoney(SessionOf(side.Id), side);
            }
            EndSwap(swap, MsgNo.FTFSwapEnddingTrap);
        }

        // FTFSwapCancelReq (no body) -> the trade (or the request) is dropped: FTFSwapCancelRes to the role,
        // FTFSwapCancelTrap to the other.
        private void OnFTFSwapCancelReq(Session session, MsgBody mb)
        {
            Role role = session.Role;
            Swap swap;
            if (role == null || !_swaps.TryGetValue(role.Id, out swap))
            {
                return;
            }
            _swaps.Remove(swap.Starter.Id);
            _swaps.Remove(swap.Target.Id);
            Send(session, MsgNo.FTFSwapCancelRes, null);
            SendTo(swap.Other(role), MsgNo.FTFSwapCancelTrap, null);
        }
    }
}
