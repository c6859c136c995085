/*
 * Drives a face-to-face trade between the main role and one other player over the role channel. A
 * start request, the peer's agreement, goods updates, lock and confirm follow in turn, and each
 * response or trap handler turns the server message into a UI event. Offers are held per user id
 * in _curUpdateGoods: the main role's entry is edited locally by SwapUpdateGoodsReq, and each
 * goods trap replaces the entry of the user it names. A cancel from either side or the end trap
 * clears the shared trade state and reopens _isSwap, which blocks a second start request while one
 * is under way.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic.Culture;
using Lannono.Net;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Herm;
using ProtoBuf;
using Time = UnityEngine.Time;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.Logic.Trade
{
    public class FTFSwap
    {
        private Channel _channel;
        /// <summary>
        /// 交易物
        /// </summary>
        private Dictionary<ulong, FTFSwapUpdateGoodsTrap> _curUpdateGoods;
        /// <summary>
        /// Holds the uids of the main role's items in its own offer. It grows and shrinks with the
        /// offer's items list and is read by IsUpdatedItem.
        /// </summary>
        private readonly List<ulong> _updatedItems;
        private FTFSwapUpdateGoodsTrap _tempUpdateGoodsTrap;//缓存的已选道具
        /// <summary>
        /// Maps each uid in the main role's offer to the count offered. It is rebuilt from the own
        /// offer after every add or remove and emptied when confirming or cancelling.
        /// </summary>
        private Dictionary<ulong, int> _selfItemsInfo;

        /// <summary>
        /// 获取自己交易物
        /// </summary>
        public Dictionary<ulong, int> GetSelfItemsInfo()
        {
            return _selfItemsInfo;
        }

        /// <summary>
        /// 交易物
        /// </summary>
        /// <returns></returns>
        public Dictionary<ulong, FTFSwapUpdateGoodsTrap> GetCurDateGoods()
        {
            return _curUpdateGoods;
        }

        /// <summary>
        /// 交易状态标示
        /// </summary>
        private bool _isSwap = true;
        

        public enum SwapOpType
        {
            SOT_Add,//添加
            SOT_Minus,//删除
            SOT_Editor,//金额修改
            
        }



        public FTFSwap()
        {
            _channel = RoleHash.Channel;
            _updatedItems = new List<ulong>();//交易物品UID
            _curUpdateGoods = new Dictionary<ulong, FTFSwapUpdateGoodsTrap>();
            _selfItemsInfo = new Dictionary<ulong, int>();


            _channel.Register((int)MID.FTFSwapStartUpTrap, OnSwapStartUpTrap);//发起交易请求
            _channel.Register((int)MID.FTFSwapAgreeRes, OnSwapAgreeRes);//同意交易
            _channel.Register((int)MID.FTFSwapAgreeTrap, OnSwapAgreeTrap);//对方同意交易 监听目标是否同意交易

            _channel.Register((int)MID.FTFSwapUpdateGoodsRes, OnSwapUpdateGoodsRes);//提交交易物品

            _channel.Register((int)MID.FTFSwapUpdateGoodsTrap, OnSwapUpdateGoodsTrap);//交易物品刷新

            _channel.Register((int)MID.FTFSwapLockRes, OnSwapLockRes);//交易锁定
            _channel.Register((int)MID.FTFSwapLockTrap, OnSwapLockTrap);//对方交易锁定
            _channel.Register((int)MID.FTFSwapEnterRes, OnSwapEnterRes);//确认交易
            _channel.Register((int)MID.FTFSwapEnterTrap, OnSwapEnterTrap);//对方确认交易
            _channel.Register((int)MID.FTFSwapEnddingTrap, OnSwapEnddingTrap);//结束交易

            // The cancel trap and the cancel response share one handler, so a cancel from either
            // side resets the trade the same way.
            _channel.Register((int)MID.FTFSwapCancelTrap, OnSwapCancel);//取消交易
            _channel.Register((int)MID.FTFSwapCancelRes, OnSwapCancel);//取消交易

        }


        #region 发起交易
        /// <summary>
        /// 发起交易请求
        /// </summary>
        public void SwapStartUpReq(ulong id)
        {
            // _isSwap is true while no start request is outstanding. Sending clears it, and only a
            // refusal, a cancel or the end trap sets it back, so a second request in the meantime
            // only shows the wait message.
            if (_isSwap)
            {
                FTFSwapStartUpReq msg = new FTFSwapStartUpReq();
                msg.user2_id = id;
                _channel.Send((int)MID.FTFSwapStartUpReq, msg);
                _isSwap = false;
            }
            else
            {
                EvtDispatcher.Dispatch(EvtType.Message, Wrapper.Language.GetStr("ui_ftf_swap_wait_time"));
            }
        }

        private void OnSwapStartUpTrap(MsgBody mb, int extId)
        {
            var msg = mb.GetValue<FTFSwapStartUpTrap>(extId);
            // The prompt names the asker: while its profile is fetched this trap waits, and is
            // re-delivered once it arrives.
            if (Social.SocialInfoHash.SocialInfo(msg.user1_id, extId, mb) == null)
            {
                return;
            }
            EvtDispatcher.Dispatch(EvtType.FTFSwapStatus, msg);
        }
        #endregion
        #region 同意或者拒绝交易

        public bool AgreeSwap { get; private set; }
        public ulong TargetID { get; private set; }

        /// <summary>
        /// 同意或者拒绝交易
        /// </summary>
        public void SwapAgreeReq(ulong id, bool agree = true)
        {
            FTFSwapAgreeReq msg = new FTFSwapAgreeReq();
            msg.user1_id = id;
            msg.agree = agree;
            // AgreeSwap takes the local answer at once, before the server replies; OnSwapAgreeRes
            // overwrites it on success.
            AgreeSwap = agree;
            _channel.Send((int)MID.FTFSwapAgreeReq, msg);
        }

        private void OnSwapAgreeRes(MsgBody mb, int extId)
        {
            var msg = mb.GetValue<FTFSwapAgreeRes>(extId);
            // A refusal reopens _isSwap and shows an error. Only an acceptance records the
            // partner, taken from user1_id.
            if (!msg.agree)
            {
                _isSwap = true;
                EvtDispatcher.Dispatch(EvtType.Message, Wrapper.Language.GetStr("ui_ftf_trade_error"));
                return;
            }
            AgreeSwap = msg.agree;
            TargetID = msg.user1_id;
            EvtDispatcher.Dispatch(EvtType.FTFSwapAgreeSuccessfulTrap);
        }

        /// <summary>
        /// 对方回应交易
        /// </summary>
        private void OnSwapAgreeTrap(MsgBody mb, int extId)
        {
            var msg = mb.GetValue<FTFSwapAgreeTrap>(extId);
            // The refusal message needs only the name carried in the trap, so this branch does not
            // wait for a profile.
            if (!msg.agree)
            {
                _isSwap = true;
                EvtDispatcher.Dispatch(EvtType.Message,String.Format(Wrapper.Language.GetStr("ui_ftf_trade_refuse"),msg.user2_name));
                return;
            }
            // The window names the other side: as in OnSwapStartUpTrap, this trap waits for its profile.
            if (Social.SocialInfoHash.SocialInfo(msg.user2_id, extId, mb) == null)
            {
                return;
            }
            AgreeSwap = msg.agree;
            TargetID = msg.user2_id;
            EvtDispatcher.Dispatch(EvtType.FTFSwapAgreeSuccessfulTrap);
        }
        #endregion
        #region 对于交易物品操作

        /// <summary>
        /// ftf物品交换
        /// </summary>
        /// <param name="itemid"></param>
        /// <param name="count"></param>
        /// <param name="money"></param>
        /// <param name="opType">0项添加，1移除，2编辑</param>
        public void SwapUpdateGoodsReq(SwapOpType opType, ulong itemid, uint count = 1, uint money = 0, bool isSelfInput = false)
        {
            // Each request carries one operation on one item plus the main role's money. The full
            // own offer is kept locally in _curUpdateGoods under the main role's id.
            FTFSwapUpdateGoodsReq msg = new FTFSwapUpdateGoodsReq();
            msg.user_id = Helper.MainRole.Id;
            msg.opType = (uint)opType;
            msg.item_id = itemid;
            msg.item_count = count;

            // Money comes from the argument only when isSelfInput is set. Otherwise the amount
            // already held in the own offer is resent, and with no own offer yet the field stays
            // unset.
            if (isSelfInput)
            {
                msg.money = money;
            }
            else if (_curUpdateGoods.ContainsKey(msg.user_id))
            {
               msg.money = _curUpdateGoods[msg.user_id].money;
            }

            // The own offer entry is created on first use, so the switch below always has one to
            // edit.
            if (!_curUpdateGoods.ContainsKey(msg.user_id))
            {
               _curUpdateGoods.Add(msg.user_id, new FTFSwapUpdateGoodsTrap());
            }
            FTFSwapUpdateGoodsTrap goodstrap = _curUpdateGoods[msg.user_id];
            EquipInfo equipInfo = null;

            switch (opType)
            {
                case SwapOpType.SOT_Add:
                    goodstrap.user_id = msg.user_id;
                    if (isSelfInput)
                    {
                        goodstrap.money = money;
                    }
                    else if (_curUpdateGoods.ContainsKey(msg.user_id))
                    {
                        goodstrap.money = _curUpdateGoods[msg.user_id].money;
                    }
                       

                    // An itemid of 0 adds no item and only resends the money.
                    if (itemid != 0)
                    {
                        // The cap comes from the misc table. With a cap of 6 and 6 items already
                        // offered, the request is refused with a message and nothing is sent.
                        if (goodstrap.items.Count >= Wrapper.MiscHash.GetUnit("ftfswap_max_item").value)
                        {
                            EvtDispatcher.Dispatch(EvtType.Message,Wrapper.Language.GetStr("ui_ftf_swap_item_countMax"));
                            return;
                        }
                        equipInfo = new EquipInfo();
                        Equip equip = null;
                        // Equipment is looked up first and used as it is. A bag item is wrapped in
                        // a new Equip whose ItemInfo copy has overlap_count set to the offered
                        // count rather than the stack size, so offering 5 of a stack of 20 gives
                        // 5.
                        if (Helper.MainRole.Equips.Gets().ContainsKey(itemid))
                        {
                            equip = Helper.MainRole.Equips.Get(itemid);
                        }
                        else if (Helper.MainRole.Items.Gets().ContainsKey(itemid))
                        {
                            equip = new Equip();
                            var t = new ItemInfo();
                            ItemInfo m = Helper.MainRole.Items.Get(itemid).ItemInfo;
                            t.id = m.id;
                            t.is_bind = m.is_bind;
                            t.is_new = m.is_new;
                            t.overlap_count = (int)count;
                            t.data_id = m.data_id;
                            equip.ItemInfo = t;
                        }

                        equipInfo.item_info = equip.ItemInfo;
                        equipInfo.equip_spec_info = equip.EquipSpecInfo;
                       
                        _updatedItems.Add(itemid);
                        goodstrap.items.Add(equipInfo);
                    }
                    break;
                case SwapOpType.SOT_Minus:
                    // Only the first item with that uid is removed. The loop stops right away,
                    // which also keeps the index valid after the removal.
                    for (int i = 0; i < goodstrap.items.Count; i++)
                    {
                        if (goodstrap.items[i].item_info.id == itemid)
                        {
                            goodstrap.items.Remove(goodstrap.items[i]);
                            _updatedItems.Remove(itemid);

                            break;
                        }
                    }
                    break;
                case SwapOpType.SOT_Editor:
                    // An edit returns here, so nothing is sent and _selfItemsInfo is not rebuilt.
                    return;
            }
            // _selfItemsInfo is rebuilt from scratch so that it mirrors the own offer after the
            // add or remove.
            _selfItemsInfo.Clear();
            for (int i = 0; i < goodstrap.items.Count; i++)
            {
                _selfItemsInfo.Add(goodstrap.items[i].item_info.id, goodstrap.items[i].item_info.overlap_count);
            }

            Debug.LogError("type: "+opType+" id:"+itemid + " count:" + count + " money:" + money);
            _channel.Send((int)MID.FTFSwapUpdateGoodsReq, msg);
            // The UI money refresh uses the amount actually sent, which may be the held value
            // rather than the money argument.
            EvtDispatcher.Dispatch(EvtType.RefreshFTFUpdateMoney, msg.money);
         
        }

        private void OnSwapUpdateGoodsRes(MsgBody mb, int extId)
        {   //交易物品返回
        }

        private void OnSwapUpdateGoodsTrap(MsgBody mb, int extId)
        {
            //交易物刷新
            FTFSwapUpdateGoodsTrap goodstrap = mb.GetValue<FTFSwapUpdateGoodsTrap>(extId);
            // The trap replaces the whole offer held for that user id, including the locally built
            // entry when the id is the main role's own.
            _curUpdateGoods[goodstrap.user_id] = goodstrap;
        }

        public FTFSwapUpdateGoodsTrap GetItems(ulong id)
        {
            // Null means no offer has been seen for that user since the last reset.
            if (_curUpdateGoods.ContainsKey(id))
            {
                return _curUpdateGoods[id];
            }
            return null;
        }
        #endregion
        #region 交易锁定

        public void SwapLockReq()
        {
            _channel.Send((int)MID.FTFSwapLockReq);
        }

        /// <summary>
        /// Lock and confirm each come as a pair: the response marks the main role's own step with
        /// true, and the trap marks the other side's with false.
        /// </summary>
        private void OnSwapLockRes(MsgBody mb, int extId)
        {
            EvtDispatcher.Dispatch(EvtType.FTFSwapLock, true);//自己被锁定
        }

        private void OnSwapLockTrap(MsgBody mb, int extId)
        {
            EvtDispatcher.Dispatch(EvtType.FTFSwapLock, false);//对方被锁定
        }

        #endregion
        #region 交易确定

        public void SwapEnterReq()
        {
            FTFSwapEnterReq msg = new FTFSwapEnterReq();
            msg.user_id = Helper.MainRole.Id;
            _channel.Send((int)MID.FTFSwapEnterReq, msg);
            // The own item counts are dropped as soon as the confirm is sent, without waiting for
            // the reply.
            _selfItemsInfo.Clear();
        }

        private void OnSwapEnterRes(MsgBody mb, int extId)
        {
            EvtDispatcher.Dispatch(EvtType.FTFSwapEnter, true);//自己确认交易
        }

        private void OnSwapEnterTrap(MsgBody mb, int extId)
        {
            EvtDispatcher.Dispatch(EvtType.FTFSwapEnter, false);//对方确认交易
        }
        #endregion

        /// <summary>
        /// 申请取消交易
        /// </summary>
        public void FTFSwapCancelReq()
        {
            _selfItemsInfo.Clear();
            _channel.Send((int)MID.FTFSwapCancelReq);//取消交易
        }
        /// <summary>
        /// 交易取消
        /// </summary>
        /// <param name="mb"></param>
        /// <param name="extId"></param>
        private void OnSwapCancel(MsgBody mb, int extId)
        {
            _isSwap = true;
            ResetFTFSwapState();
            EvtDispatcher.Dispatch(EvtType.FTFSwapCancel);
        }
        
        /// <summary>
        /// 交易结束
        /// </summary>
        private void OnSwapEnddingTrap(MsgBody mb, int extId)
        {
            _isSwap = true;
            ResetFTFSwapState();
            EvtDispatcher.Dispatch(EvtType.FTFSwapEndding);
        }

        private void ResetFTFSwapState()
        {
            // Clears the offers, the offered uids and the partner but leaves _selfItemsInfo, which
            // the cancel and confirm requests empty instead.
            _curUpdateGoods.Clear();
            _updatedItems.Clear();
            AgreeSwap = false;
            TargetID = 0;
        }


        public bool IsUpdatedItem(ulong itemID)
        {
            // True while the uid is in the main role's current offer.
            if (_updatedItems.Contains(itemID))
            {
                return true;
            }
            return false;
        }

    }
}
