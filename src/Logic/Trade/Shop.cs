/*
 * Client side of the shops. ShopGetReq asks for a shop's goods, and its reply replaces ShopInfo as
 * a whole. NPCShopBuyReq buys, and its reply adds the bought count to the goods entry of the shop
 * currently held. The four reply handlers are registered on the role channel in the constructor
 * and removed in the finalizer, which also empties ShopInfo. Gold conversion and refresh requests
 * only send, and the buy and refresh replies here read the message without storing it.
 */
using Lannono.DataMgr;
using Lannono.Net;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Herm;
using ProtoBuf;
using System.Collections.Generic;
using UnityEngine;
using Lannono.Logic.Culture;
using Lannono.Base;

#region 说明
/*
 * 商店
 */
#endregion
namespace Lannono.Logic.Trade
{
    public class Shop
    {
        Channel _channel;
        public ShopGetRes ShopInfo { get; set; }

        public Shop()
        {
            // Starts with an empty reply object, so Reset and NPCShopBuyRes have a ShopInfo before
            // the first list arrives.
            ShopInfo = new ShopGetRes();
            _channel = RoleHash.Channel;
			_channel.Register((int)MID.ShopGetRes, ShopGetRes);
            _channel.Register((int)MID.ShopBuyRes, ShopBuyRes);
            _channel.Register((int)MID.ShopRefreshRes, ShopRefresRes);
            _channel.Register((int)MID.NPCShopBuyRes, NPCShopBuyRes);
		}
        ~Shop()
        {
            _channel.Remove((int)MID.ShopGetRes, ShopGetRes);
            _channel.Remove((int)MID.ShopBuyRes, ShopBuyRes);
            _channel.Remove((int)MID.ShopRefreshRes, ShopRefresRes);
            _channel.Remove((int)MID.NPCShopBuyRes, NPCShopBuyRes);
            Reset();
        }

        /// <summary>
        /// Keeps the ShopInfo object but sets its shop id to zero and empties its goods list.
        /// </summary>
        void Reset()
        {
            ShopInfo.shop_id = 0;
            ShopInfo.goods_infos.Clear();
        }

        /// <summary>
        /// 获取商品列表
        /// </summary>
        /// <param name="shop_id"></param>
        public void ShopGetReq(int shop_id = 1)
        {
            ShopGetReq msg = new ShopGetReq();
            msg.shop_id = shop_id;
            _channel.Send((int)MID.ShopGetReq, msg);
        }
        public void ShopGetRes(MsgBody mb, int extId)
        {
            // The object is swapped rather than filled, so a reference to the old ShopInfo no
            // longer sees updates.
            ShopInfo = mb.GetValue<ShopGetRes>(extId);
		}

        /// <summary>
        /// 购买商品请求
        /// </summary>
        public void NPCShopBuyReq(int shopId, int goodsId, int num)
        {
            NPCShopBuyReq msg = new NPCShopBuyReq();
            msg.goods_data_idx = goodsId;
            msg.count = num;
            msg.shop_id = shopId;
            _channel.Send((int)MID.NPCShopBuyReq, msg);
        }

        /// <summary>
        /// 购买商品返回
        /// </summary>
        /// <param name="mb"></param>
        /// <param name="extId"></param>
        public void ShopBuyRes(MsgBody mb, int extId)
        {
            ShopBuyRes msg = mb.GetValue<ShopBuyRes>(extId);
        }

        public void NPCShopBuyRes(MsgBody mb, int extId)
        {
            NPCShopBuyRes msg = mb.GetValue<NPCShopBuyRes>(extId);
            GoodsInfo goods = new GoodsInfo();
            goods.goods_idx = msg.goods_data_idx;
            goods.bought_num = msg.count;
            // Replies for a shop other than the one held are ignored. A known goods entry adds the
            // count, so 2 bought before and 3 now gives 5. An unknown entry is appended with
            // bought_num set to this count.
            if (ShopInfo.shop_id == msg.shop_id)
            {
                for (int i = 0; i < ShopInfo.goods_infos.Count; ++i)
                {
                    if (ShopInfo.goods_infos[i].goods_idx == msg.goods_data_idx)
                    {
                        ShopInfo.goods_infos[i].bought_num += msg.count;
                        return;
                    }
                }
                ShopInfo.goods_infos.Add(goods);
            }
        }

        /// <summary>
        /// 元宝兑换绑定元宝
        /// </summary>
        /// <param name="transGold"></param>
        public void GoldToBindGoldReq(long transGold)
        {
            RoleGoldToBindGoldReq req = new RoleGoldToBindGoldReq();
            req.trans_gold_val = transGold;
            _channel.Send((int)MID.RoleGoldToBindGoldReq, req);  
        }

        /// <summary>
        /// 商店刷新
        /// </summary>
        /// <param name="shopId"></param>
        public void ShopRefresReq(int shopId)
        {
            ShopRefreshReq msg = new ShopRefreshReq();
            msg.shop_id = shopId;
            _channel.Send((int)MID.ShopRefreshReq, msg);
        }

        public void ShopRefresRes(MsgBody mb, int extId)
        {
            ShopRefreshRes msg = mb.GetValue<ShopRefreshRes>(extId);
        }
        
    }

}
