/*
 * Handles clicks on links embedded in chat text, and requests to show an equipment tip. The
 * constructor registers two EvtDispatcher handlers and Destroy removes them, so each instance
 * should be destroyed when it is no longer used. A link payload is a comma-separated string: its
 * first field is a ChatHrefType number, and that number decides how the next two fields are
 * parsed.
 */
using System;
using UnityEngine;
using Lannono.Base;
using Lannono.Logic.Social;
using Lannono.UI.Common;
using Lannono.UI.Scene;
using Lannono.UI.Culture.Item;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Logic.Culture;

namespace Lannono.UI.Social.Chat
{
    public class ChatItemHref
    {
        ChatHrefType _curType;
        UInt64 _roleID;
        UInt64 _itemID;
        public ChatItemHref() {
            EvtDispatcher.Register((int)AllEvents.SOCIAL_CHAT_ITEM_HREF, OnHrefClick);
            EvtDispatcher.Register((int)AllEvents.SOCIAL_CHAT_SHOW_EQUIP, ShowEquip);
        }

        public void Destroy() {
            EvtDispatcher.Remove((int)AllEvents.SOCIAL_CHAT_ITEM_HREF, OnHrefClick);
            EvtDispatcher.Remove((int)AllEvents.SOCIAL_CHAT_SHOW_EQUIP, ShowEquip);
        }

        void OnHrefClick(object obj) {
            // The fields are parsed with int.Parse and UInt64.Parse, which throw on non-numeric
            // text. A matched type with fewer than three fields throws on the index. A type with
            // no case does nothing.
            string[] strArray = (obj as string).Split(',');
            _curType = (ChatHrefType)int.Parse(strArray[0]);
            switch (_curType)
            {
                case ChatHrefType.CHT_ShowItem:
                    ItemHref(UInt64.Parse(strArray[1]), int.Parse(strArray[2]));
                    break;
                case ChatHrefType.CHT_ShowEquip:
                    EquipHref(UInt64.Parse(strArray[1]), UInt64.Parse(strArray[2]));
                    break;
                case ChatHrefType.CHT_JoinTeam:
                    TeamHref(int.Parse(strArray[1]), UInt64.Parse(strArray[2]));
                    break;
            }
        }

        void EquipHref(UInt64 roleID, UInt64 equipID)
        {
            // Equipment is not built locally; ChatMgr is asked for the owner's item by role and
            // equip id.
            ChatMgr.Instance.EquipViewReq(roleID, equipID);
        }

        void ItemHref(UInt64 roleID, int itemID) {
            ShowItem(itemID);
        }
        /// <summary>
        /// Builds an item from its data id alone, with a count of 1, and opens the bag tip for it.
        /// </summary>
        void ShowItem(int id)
        {
            Equip inst = new Equip();

            ItemInfo item = new ItemInfo();
            item.data_id = id;
            item.overlap_count = 1;

            inst.ItemInfo = item;
            BagTips.Open(inst, false, false, true, 0);
        }
        void TeamHref(int teamID, UInt64 leaderID) {
        }
        void ShowEquip(object obj)
        {
            // A payload that is not an Equip reaches BagTips as null through the as cast.
            BagTips.Open(obj as Equip, false, false, true, 0);
        }
    }
}
