/*
 * Wraps server item records for the client inventory and keeps the main role's bag in sync. Item
 * pairs an ItemInfo record with its static table row, looked up by data_id, and derives the equip
 * flag, rarity, decompose eligibility and a color-tagged display name from that row. ItemHash
 * registers its response and push handlers on RoleHash.Channel when it is constructed, so
 * RoleHash.Init must run first. A full item list rebuilds the hash, while add and delete pushes
 * patch it and raise UI events. The other methods either build outgoing requests or scan the
 * stored items to answer count and lookup queries.
 */
using Lannono.Base;
using Lannono.Proto;
using CS = Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using System.Collections.Generic;

namespace Lannono.Logic.Culture
{
    public class Item
    {
        /// <summary>
        /// 物品信息
        /// </summary>
        private ItemInfo _itemInfo;
        /// <summary>
        /// Assigning a record also recomputes IsEquip from the table row's classify: EQUIP and ORE
        /// count as equipment and every other classify does not. Assigning null stores null and
        /// leaves IsEquip at its previous value.
        /// </summary>
        public ItemInfo ItemInfo
        {
            get { return _itemInfo; }
            set
            {
                _itemInfo = value;
                if (_itemInfo != null)
                {
                    CS.ItemType itemType = (CS.ItemType)DataMgr.Wrapper.ItemHash.GetUnit(_itemInfo.data_id, true).classify;
                    if (itemType == CS.ItemType.EQUIP ||
                        itemType == CS.ItemType.ORE)
                    {
                        IsEquip = true;
                    }
                    else
                    {
                        IsEquip = false;
                    }
                }
            }
        }

        /// <summary>
        /// 是否是装备
        /// </summary>
        public bool IsEquip { get; set; }

        public Item()
        {
            IsEquip = false;
        }

        /// <summary>
        /// 创建物品对象
        /// </summary>
        /// <returns></returns>
        public static Item Create(ItemInfo itemInfo)
        {
            // Assigning through the ItemInfo property rather than the field makes IsEquip match
            // the record from the start.
            Item item = new Item();
            item.ItemInfo = itemInfo;
            return item;
        }

        /// <summary>
        /// Reads the static table row for this item's data_id, passing log straight to the table
        /// lookup. Every query below goes through this method, so ItemInfo must be set before any
        /// of them is called.
        /// </summary>
        public virtual ItemData GetData(bool log = true)
        {
            return DataMgr.Wrapper.ItemHash.GetUnit(ItemInfo.data_id, log);
        }

        /// <summary>
        /// 物品是否可以分解
        /// </summary>
        /// <returns></returns>
        public virtual bool CanBeDecompose()
        {
            // Returns true only when the table row holds a non-zero resolve_drop_id; a value of 0
            // returns false.
            return GetData().resolve_drop_id != 0;
        }

        /// <summary>
        /// 是否是稀有物品
        /// </summary>
        public virtual bool IsValuable()
        {
            // True for any table color value of 3 or above; lower values, including 0, return
            // false.
            return GetData().color >= 3;
        }

        /// <summary>
        /// 获取颜色、套装前缀颜色Name颜色
        /// </summary>
        /// <returns></returns>
        public static string GetItemNameColorStr(int color)
        {
            // Several colors share one language key. WHITE and any value outside the enum get the
            // white key, YELLOW and BULE the green key, ORANGE and RED the orange key, and LIME
            // and PURPLE the purple key.
            switch ((CS.ItemColorType)color)
            {
                case CS.ItemColorType.WHITE:
                    return DataMgr.Wrapper.Language.GetStr("ui_color_qtwhite");
                case CS.ItemColorType.YELLOW:
                    return DataMgr.Wrapper.Language.GetStr("ui_color_qtgreen");
                case CS.ItemColorType.BULE:
                    return DataMgr.Wrapper.Language.GetStr("ui_color_qtgreen");
                case CS.ItemColorType.ORANGE:
                    return DataMgr.Wrapper.Language.GetStr("ui_color_qtorange");
                case CS.ItemColorType.RED:
                    return DataMgr.Wrapper.Language.GetStr("ui_color_qtorange");
                case CS.ItemColorType.LIME:
                    return DataMgr.Wrapper.Language.GetStr("ui_color_qtpurple");
                case CS.ItemColorType.PURPLE:
                    return DataMgr.Wrapper.Language.GetStr("ui_color_qtpurple");
                default:
                    return DataMgr.Wrapper.Language.GetStr("ui_color_qtwhite");
            }
        }

        /// <summary>
        /// 获取物品名字
        /// </summary>
        /// <returns></returns>
        public virtual string GetName()
        {
            string colorStr = GetItemNameColorStr(GetColorType());
            // Wraps the localized item name in a rich-text color tag whose value is the localized
            // string for the item's color, giving <color=X>Name</color>. Pet overrides this to
            // return the name without the tag.
            return "<color=" + colorStr + ">" + DataMgr.Wrapper.Language.GetStr(GetData().name) + "</color>";
        }

        public virtual int GetColorType()
        { 
            // GetName reads the color through this virtual call rather than straight from the
            // table row.
            return GetData().color;
        }
    }

    /// <summary>
    /// Holds the role's bag items keyed by instance id, using IObjHash's Insert, Get, Destroy,
    /// Clear and GetValues.
    /// </summary>
    public class ItemHash : IObjHash<ulong, Item>
    {
        public bool NewSign { get; private set; }
        /// <summary>
        /// CurNum and MaxNum are set only when a full item list arrives in ItemGetRes; add and
        /// delete pushes leave them unchanged.
        /// </summary>
        public int CurNum { get; private set; }
        public int MaxNum { get; private set; }

        public ItemHash()
        {
            //新物品
            NewSign = false;

            //Resister
            Channel = RoleHash.Channel;
            Channel.Register((int)CS.Code.ITEM_GET_RES, ItemGetRes);
            Channel.Register((int)CS.Code.ITEM_ADD_TRAP, ItemAddTrap);
            Channel.Register((int)CS.Code.ITEM_DEL_TRAP, OnItemDelTrap);
            Channel.Register((int)CS.Code.ITEM_USE_RES, ItemUseRes);
        }

        #region 请求

        //请求物品使用
        public void ItemUseReq(ulong id, int iNum)
        {
            CS.ItemUseReq _req = new CS.ItemUseReq();
            _req.id = id;
            _req.num = iNum;
            Channel.Send((int)CS.Code.ITEM_USE_REQ, _req);
        }

        //清除物品新标记
        public void ReqEndNewSign(ulong id)
        {
            // Id 0 is treated as no item, and nothing is sent.
            if (id == 0)
            {
                return;
            }

            // Searches the main role's equipment first and then its bag, whichever ItemHash
            // instance this is called on.
            Item item = Helper.MainRole.Equips.Get(id, false);
            if (item == null)
            {
                item = Helper.MainRole.Items.Get(id, false);
            }

            if (item != null)
            {
                // The local flag is cleared before sending, so repeated calls for the same item
                // send END_NEW_REQ only once.
                if (item.ItemInfo.is_new == true)
                {
                    item.ItemInfo.is_new = false;
                    CS.EndNewFlagReq tmpReq = new CS.EndNewFlagReq();
                    tmpReq.id = id;
                    Channel.Send((int)CS.Code.END_NEW_REQ, tmpReq);
                }
            }
        }

        //整理背包
        public void ReqSortBag()
        {
            Channel.Send((int)CS.Code.ITEM_SORT_REQ);
        }

        //出售物品
        public void ReqSaleItem(List<IdCount> sale)
        {
            CS.ItemSaleReq msg = new CS.ItemSaleReq();
            // Every id and count pair goes out in one sale message.
            msg.id_counts.AddRange(sale);
            Channel.Send((int)CS.Code.ITEM_SALE_REQ, msg);
        }

        //删除物品
        public void ReqDelItem(ulong id)
        {
            CS.ItemDelReq msg = new CS.ItemDelReq();
            msg.id = id;
            Channel.Send((int)CS.Code.ITEM_DEL_REQ, msg);
        }

        /// <summary>
        /// 宝石合成请求
        /// </summary>
        /// <param name="nComposeId">合成ID</param>
        /// <param name="nCount">合成数量</param>
        public void ReqComposeItem(int nComposeId, int nCount, bool bUseBind)
        {
            CS.ItemComposeReq msg = new CS.ItemComposeReq();
            msg.id = nComposeId;
            msg.count = nCount;
            msg.is_bind = bUseBind;
            // Unlike the plain Send calls, this passes ITEM_COMPOSE_RES as the reply the channel
            // is told to wait for.
            Channel.NeedWaitSend((int)CS.Code.ITEM_COMPOSE_REQ, msg, (int)CS.Code.ITEM_COMPOSE_RES);
        }

        /// <summary>
        /// 分解一组物品
        /// </summary>
        /// <param name="item">物品ID和分解数量</param>
        public void ReqDecomposeItem(IdCount item)
        {
            // Sends the same DECOMPOSE_ITEM_REQ as ReqDecomposeItems, but with a single id and
            // count entry.
            CS.DecomposeItemReq msg = new CS.DecomposeItemReq();
            msg.id_counts.Add(item);
            Channel.Send((int)CS.Code.DECOMPOSE_ITEM_REQ, msg);
        }

        /// <summary>
        /// 批量分解物品
        /// </summary>
        /// <param name="items"></param>
        public void ReqDecomposeItems(List<IdCount> items)
        {
            CS.DecomposeItemReq msg = new CS.DecomposeItemReq();
            msg.id_counts.AddRange(items);
            Channel.Send((int)CS.Code.DECOMPOSE_ITEM_REQ, msg);
        }
        #endregion

        #region 响应
        /// <summary>
        /// Handles the full item list. The hash is cleared first, so items missing from the list
        /// are dropped. Every record is then wrapped and inserted under its instance id, and the
        /// bag capacity counters are updated.
        /// </summary>
        public void ItemGetRes(Herm.MsgBody mb, int extId)
        {
            Clear();
            CS.ItemGetRes msg = mb.GetValue<CS.ItemGetRes>(extId);
            foreach (ItemInfo itemInfo in msg.item_infos)
            {
                Item item = Item.Create(itemInfo);
                Insert(itemInfo.id, item);
            }
            CurNum = msg.current;
            MaxNum = msg.max;
        }

        public void ItemUseRes(Herm.MsgBody mb, int extId)
        {
            // The response body is not read; any use reply only raises AUTO_FIGHT_HIDE.
            EvtDispatcher.Dispatch(EventID.UI.AUTO_FIGHT_HIDE, null);
        }

        /// <summary>
        /// Handles pushed additions and changes. Unknown ids are inserted and announced with
        /// ITEM_ADD and BACK_PACK_ADD. Known ids have their record replaced and always raise
        /// ITEM_CHANGE. MODULE_RED is raised once, after the whole batch.
        /// </summary>
        public void ItemAddTrap(Herm.MsgBody mb, int extId)
        {
            CS.ItemAddTrap msg = mb.GetValue<CS.ItemAddTrap>(extId);

            foreach (ItemInfo itemInfo in msg.item_infos)
            {
                Item item = Get(itemInfo.id, false);
                if (item == null)
                {
                    Insert(itemInfo.id, Item.Create(itemInfo));
                    EvtDispatcher.Dispatch(EventID.Item.ITEM_ADD, itemInfo);
                    EvtDispatcher.Dispatch(EventID.EquipBar.BACK_PACK_ADD, itemInfo.id);
                }
                else
                {
                    // The stack difference must be taken before the record is replaced below,
                    // because afterwards both sides would read the new count. For example, 5 held
                    // and 8 pushed gives 3, while 8 held and 5 pushed gives -3.
                    int subNum = itemInfo.overlap_count - item.ItemInfo.overlap_count;
                    item.ItemInfo = itemInfo;

                    // Only growth is reported. A positive difference raises ITEM_ADD with a
                    // separate record whose overlap_count is just the gain (3 in the example
                    // above). A shrinking or unchanged stack raises nothing here.
                    if (subNum > 0)
                    {
                        ItemInfo addInfo = new ItemInfo();
                        addInfo.id = itemInfo.id;
                        addInfo.data_id = itemInfo.data_id;
                        addInfo.overlap_count = subNum;
                        addInfo.is_new = itemInfo.is_new;
                        EvtDispatcher.Dispatch(EventID.Item.ITEM_ADD, addInfo);
                    }

                    EvtDispatcher.Dispatch(EventID.Item.ITEM_CHANGE, itemInfo.id);
                }
            }

            EvtDispatcher.Dispatch(EventID.EquipBar.MODULE_RED, null);
        }

        public void OnItemDelTrap(Herm.MsgBody mb, int extId)
        {
            CS.ItemDelTrap msg = mb.GetValue<CS.ItemDelTrap>(extId);

            // Each id is removed and announced with ITEM_DELETE in turn, and MODULE_RED follows
            // once for the batch.
            foreach (ulong delID in msg.del_ids)
            {
                Destroy(delID);
                EvtDispatcher.Dispatch(EventID.Item.ITEM_DELETE, delID);
            }

            EvtDispatcher.Dispatch(EventID.EquipBar.MODULE_RED, null);
        }
        #endregion

        /// <summary>
        /// 通过EffectType获取物品数量
        /// </summary>
        /// <returns></returns>
        public int GetItemCountByEffcetType(int effectType)
        {
            int nCount = 0;

            // Sums overlap_count over every stack whose table row has the given effect type, so
            // stacks of 2 and 4 give 6. No match gives 0.
            foreach (var item in this.GetValues())
            {
                if (item.GetData().effect.type == effectType)
                {
                    nCount += (int)item.ItemInfo.overlap_count;
                }
            }

            return nCount;
        }

        /// <summary>
        /// 通过Effect获取物品
        /// </summary>
        /// <param name="itemEffectType"></param>
        /// <param name="itemEffectParam"></param>
        /// <returns></returns>
        public Item GetItemsByEffect(int itemEffectType, int itemEffectParam)
        {
            // Returns the first item, in GetValues order, whose effect type and param both match,
            // or null when none does.
            foreach (var item in this.GetValues())
            {
                var data = item.GetData();
                if (data.effect.type == itemEffectType && data.effect.param == itemEffectParam)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// 通过dataId获取物品数量
        /// </summary>
        /// <param name="dataId"></param>
        /// <returns></returns>
        public int GetCountByDataId(int dataId, bool bIncBind)
        {
            int nCount = 0;

            foreach (var item in this.GetValues())
            {
                if (item.ItemInfo.data_id == dataId)
                {
                    // With bIncBind false, bound stacks are skipped. For example, stacks of 3
                    // bound and 4 unbound give 7 when bIncBind is true and 4 when it is false.
                    if (bIncBind || item.ItemInfo.is_bind == false)
                    {
                        nCount += (int)item.ItemInfo.overlap_count;
                    }
                }
            }

            return nCount;
        }

        public ulong GetIDByDataId(int dataId)
        {
            // Returns the instance id of the first stack found with that data_id, or 0 when the
            // bag holds none.
            foreach (var item in this.GetValues())
            {
                if (item.ItemInfo.data_id == dataId)
                {
                    return item.ItemInfo.id;
                }
            }

            return 0;
        }

        /// <summary>
        /// 分类获取物品
        /// </summary>
        /// <returns></returns>
        public void GetItemsByClassify(ref List<DataIdCount> items, int classify, bool bBag)
        {
            // A null list returns at once with nothing done; otherwise the caller's list is
            // cleared and refilled.
            if (items == null)
                return;

            items.Clear();

            // With bBag true, bag stacks of the classify are merged per data_id. For example,
            // stacks of 2 and 5 sharing a data_id become one entry with count 7.
            if (bBag)
            {
                foreach (var item in GetValues())
                {
                    if (item.GetData().classify == classify)
                    {
                        DataIdCount dit = items.Find(X => (X.data_id == item.ItemInfo.data_id));
                        if (dit == null)
                        {
                            DataIdCount addit = new DataIdCount();
                            addit.count = item.ItemInfo.overlap_count;
                            addit.data_id = item.ItemInfo.data_id;
                            items.Add(addit);
                        }
                        else
                        {
                            dit.count += item.ItemInfo.overlap_count;
                        }
                    }
                }
            }
            else
            {
                // With bBag false, the bag is ignored, and every table item of that classify is
                // listed once with count 0.
                foreach (var unit in DataMgr.Wrapper.ItemHash.GetUnits())
                {
                    if (unit.classify == classify)
                    {
                        DataIdCount tmp = new DataIdCount();
                        tmp.count = 0;
                        tmp.data_id = unit.id;
                        items.Add(tmp);
                    }
                }
            }
        }
    }
}
