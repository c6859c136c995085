/*
 * Sends equipment refine requests and turns the server's replies into UI events. The constructor
 * registers three response handlers on RoleHash.Channel, and the finalizer removes the same three.
 * Each reply is mapped through SendRefineMsg to a tip event, and the new and delete replies also
 * raise refresh events.
 */
using Lannono.Base;
using Lannono.Logic.Option;
using Lannono.Net;
using Lannono.Proto;
using CS = Lannono.Proto.CS;
using Lannono.Proto.CS;
using System.Collections.Generic;
using UnityEngine;


namespace Lannono.Logic.Culture
{
    public class Refine
    {
        /// <summary>
        /// 消息通道
        /// </summary>
        public Channel Channel { get; set; }

        public Refine()
        {
            Channel = RoleHash.Channel;
            Channel.Register((int)CS.Code.EQUIP_REFINE_NEW_RES, EquipRefineNewRes);
            Channel.Register((int)CS.Code.EQUIP_REFINE_DELETE_RES, EquipRefineDeleteRes);
            Channel.Register((int)CS.Code.EQUIP_REFINE_UPGRADE_RES, EquipRefineUpgradeRes);
        }

        ~Refine()
        {
            Channel.Remove((int)CS.Code.EQUIP_REFINE_NEW_RES, EquipRefineNewRes);
            Channel.Remove((int)CS.Code.EQUIP_REFINE_DELETE_RES, EquipRefineDeleteRes);
            Channel.Remove((int)CS.Code.EQUIP_REFINE_UPGRADE_RES, EquipRefineUpgradeRes);
        }

        /// <summary>
        /// Events fire in this order: the tip for the result, then UPDATE_RES_REFINE, then
        /// UPDATE_REFINE_EFFECT, but only when the result is REFINE.
        /// </summary>
        private void EquipRefineNewRes(Herm.MsgBody mb, int extId)
        {
            CS.EquipRefineNewRes msg = mb.GetValue<CS.EquipRefineNewRes>(extId);
            SendRefineMsg(msg.result);
            EvtDispatcher.Dispatch(EventID.Refine.UPDATE_RES_REFINE, null);
            Debug.LogError(msg.result);
            if (msg.result == CS.SmithingResult.REFINE)
            {
                EvtDispatcher.Dispatch(EventID.Refine.UPDATE_REFINE_EFFECT, null);
            }
        }

        /// <summary>
        /// Maps each known result to its matching tip event, with the result as the payload; any
        /// other value raises nothing.
        /// </summary>
        private void SendRefineMsg(CS.SmithingResult sr)
        {
            Debug.LogError(sr);
            switch (sr)
            {
                case CS.SmithingResult.SMITING_SUCCESS:
                    EvtDispatcher.Dispatch(EventID.Refine.TIP_SMITING_SUCCESS, sr);
                    break;
                case CS.SmithingResult.SMITING_FAIL:
                    EvtDispatcher.Dispatch(EventID.Refine.TIP_SMITING_FAIL, sr);
                    break;
                case CS.SmithingResult.STRENGTHEN_SUCCESS:
                    EvtDispatcher.Dispatch(EventID.Refine.TIP_STRENGTHEN_SUCCESS, sr);
                    break;
                case CS.SmithingResult.STRENGTHEN_FAIL:
                    EvtDispatcher.Dispatch(EventID.Refine.TIP_STRENGTHEN_FAIL, sr);
                    break;
                case CS.SmithingResult.REFINE:
                    EvtDispatcher.Dispatch(EventID.Refine.TIP_REFINE, sr);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The reply body is not read. Every delete reply shows the SMITING_FAIL tip and then
        /// raises both the effect and the resource refresh events.
        /// </summary>
        private void EquipRefineDeleteRes(Herm.MsgBody mb, int extId)
        {
            SendRefineMsg(CS.SmithingResult.SMITING_FAIL);
            EvtDispatcher.Dispatch(EventID.Refine.UPDATE_REFINE_EFFECT, null);
            EvtDispatcher.Dispatch(EventID.Refine.UPDATE_RES_REFINE, null);
        }

        /// <summary>
        /// Upgrade replies raise only the tip event, with no refresh events.
        /// </summary>
        private void EquipRefineUpgradeRes(Herm.MsgBody mb, int extId)
        {
            CS.EquipRefineUpgradeRes msg = mb.GetValue<CS.EquipRefineUpgradeRes>(extId);
            SendRefineMsg(msg.result);
        }

        public void RefineNewReq(ulong uID, int dataID)
        {
            CS.EquipRefineNewReq msg = new CS.EquipRefineNewReq();
            msg.equip_id = uID;
            msg.item_data_id = dataID;

            // Each request passes its matching response code as the reply to wait for; these are
            // the same codes the constructor registers handlers for.
            Channel.NeedWaitSend((int)CS.Code.EQUIP_REFINE_NEW_REQ, msg, (int)CS.Code.EQUIP_REFINE_NEW_RES);
        }

        public void RefineDeleteReq(ulong uID, int index, int dataID)
        {
            CS.EquipRefineDeleteReq msg = new CS.EquipRefineDeleteReq();
            msg.equip_id = uID;
            msg.index = index;
            msg.item_data_id = dataID;

            Channel.NeedWaitSend((int)CS.Code.EQUIP_REFINE_DELETE_REQ, msg, (int)CS.Code.EQUIP_REFINE_DELETE_RES);
        }

        /// <summary>
        /// Takes dataid before index, the reverse of RefineDeleteReq, so callers must watch the
        /// argument order.
        /// </summary>
        public void RefineUpgradeReq(ulong uID, int dataid, int index)
        {
            CS.EquipRefineUpgradeReq msg = new CS.EquipRefineUpgradeReq();
            msg.equip_id = uID;
            msg.item_data_id = dataid;
            msg.index = index;
            Channel.NeedWaitSend((int)CS.Code.EQUIP_REFINE_UPGRADE_REQ, msg, (int)CS.Code.EQUIP_REFINE_UPGRADE_RES);
        }
    }
}
