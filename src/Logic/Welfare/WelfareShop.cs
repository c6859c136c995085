using System.Collections.Generic;
using Lannono.Base;
using Lannono.Logic.Culture;
using Lannono.Net;
using Lannono.Proto.CS;
using Herm;
using ProtoBuf;

namespace Lannono.Logic.Welfare
{
    /// <summary>
    /// Stores the mystery shop's item ids and the ids already bought, both taken from server
    /// replies on the shared role channel. GetItemsReq asks for the list, and its reply replaces
    /// both lists and dispatches an event. Buy only sends a request: the id joins the bought list
    /// when DailyActMysteryShopBuyRes is handled, so IsBought turns true only after the server
    /// answers.
    /// </summary>
    public class WelfareShop
    {

        private List<int> _shopItems;

        private List<int> _buyItems;

        private Channel _channel;

        public WelfareShop()
        {
            _shopItems = new List<int>();
            _buyItems = new List<int>();
            _channel = RoleHash.Channel;

            _channel.Register((uint)MessageId.DailyActGetMysteryShopInfoRes, OnMysteryShopInfoRes);
            _channel.Register((uint)MessageId.DailyActMysteryShopBuyRes, OnMysteryShopBuyRes);
        }

        public void GetItemsReq()
        {
            _channel.Send((uint)MessageId.DailyActGetMysteryShopInfoReq);
        }

        private void OnMysteryShopInfoRes(MsgBody mb, int exId)
        {
            var rev = mb.GetValue<DailyActGetMysteryShopInfoRes>(exId);
            _shopItems.Clear();
            _shopItems.AddRange(rev.item_ids);

            _buyItems.Clear();
            _buyItems.AddRange(rev.buy_ids);
            EvtDispatcher.Dispatch((uint)HadesEvent.MysteryShopInfoRes, rev);
        }

        private void OnMysteryShopBuyRes(MsgBody mb, int exId)
        {
            var rev = mb.GetValue<DailyActMysteryShopBuyRes>(exId);
            _buyItems.Add(rev.id);
        }

        public bool IsBought(int buyId)
        {
            return _buyItems.Contains(buyId);
        }

        public void Buy(int itemId)
        {
            var rev = new DailyActMysteryShopBuyReq();
            rev.id = itemId;
            _channel.Send((uint)MessageId.DailyActMysteryShopBuyReq, rev);
        }

        /// <summary>
        /// Returns the live list rather than a copy. Later info replies clear and refill this same
        /// object, so a caller that keeps the reference sees those changes.
        /// </summary>
        public List<int> GetItems()
        {
            return _shopItems;
        }

        public List<int> GetBuyItems()
        {
            return _buyItems;
        }

    }
}
