/*
 * Caches the player's friend-related role ids, with one list per FriendType, and exchanges friend
 * messages with the server over the role channel. Public methods check the cached lists, send a
 * request, and several of them change the cache at once without waiting for a reply. Handlers
 * registered in the constructor fill or extend the lists when server messages arrive. List replies
 * and incoming applications are applied only when SocialInfoHash.PeekSocialInfos returns true for
 * their ids. The UI learns of results through EvtDispatcher events rather than return values.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.CS;
using Lannono.UI;
using UnityEngine;
using Lannono.Logic.Culture;
using System;
using System.Reflection;
using Lannono.Net;
using ProtoBuf;
using Herm;

namespace Lannono.Logic.Social.Friend
{
    public class ContactsInfo
    {
        public FriendType RoleType { get; private set; }
        public UInt64 Id { get; private set; }
        public string Name { get; private set; }
        public string GuildName { get; private set; }
        public int Gender { get; private set; }
        public int Career { get; private set; }
        public int Level { get; private set; }
        public int Nation { get; private set; }
        public bool Online { get; private set; }
    }

    public class FriendHash
    {
        /// <summary>
        /// Role ids by FriendType. Add, AddRecent and the apply handler skip ids already present,
        /// but a list reply copies the server's ids as they arrive.
        /// </summary>
        Dictionary<FriendType, List<ulong>> _friends;
        Channel _channel;
        /// <summary>
        /// Types already requested from the server. The type is marked as soon as the request is
        /// sent, not when the reply arrives.
        /// </summary>
        List<FriendType> _gotType;
        /// <summary>
        /// Ids this client has sent a friend request to. The set is emptied whenever any request
        /// gets an answer and whenever someone is blacklisted.
        /// </summary>
        List<ulong> _beApplyPlayer;
        /// <summary>
        /// The friend cap is read again from MiscHash on every AddFriendNtf call.
        /// </summary>
        int _friendCountMax;
        int _blackCountMax;
        public FriendHash()
        {
            // The blacklist cap is fixed on the client side.
            _blackCountMax = 50;
            _friends = new Dictionary<FriendType, List<ulong>>();
            Type type = typeof(FriendType);
            // One empty list for every value of FriendType (names of one value share it), so indexing
            // _friends by any enum value never throws a missing key.
            foreach (FieldInfo fi in type.GetFields(BindingFlags.Static | BindingFlags.Public))
            {
                _friends[(FriendType)fi.GetValue(null)] = new List<ulong>();
            }
            _beApplyPlayer = new List<ulong>();
            _gotType = new List<FriendType>();

            // The handlers are registered here, so server pushes are handled from construction
            // onward.
            _channel = RoleHash.Channel;

            _channel.Register((uint)MsgId.FriendListRes, OnFriendListRes);
            _channel.Register((uint)MsgId.FriendAddTrap, OnFriendAddTrap);
            _channel.Register((uint)MsgId.FriendBeAddTrap, OnFriendBeAddTrap);
            _channel.Register((uint)MsgId.FriendApplyNewTrap, OnFriendApplyNewTrap);
        }

        public void GetFriendListReq(FriendType ft)
        {
            // Only the first request for each type reaches the server. Later calls just raise
            // FriendAfterReFollow so that listeners can read GetList again.
            if (!_gotType.Contains(ft))
            {
                FriendListReq req = new FriendListReq();
                req.friend_type = (int)ft;
                _channel.Send((uint)MsgId.FriendListReq, req);
                _gotType.Add(ft);
            }
            else
                EvtDispatcher.Dispatch(GameEvent.FriendAfterReFollow, null);
        }

        void OnFriendListRes(MsgBody mb, int extId)
        {
            FriendListRes res = mb.GetValue<FriendListRes>(extId);
            // When this returns false, nothing is changed in this call.
            if (SocialInfoHash.PeekSocialInfos(res.role_ids, (int)MsgId.FriendListRes, mb))
            {
                FriendType ft = (FriendType)res.friend_type;
                // Clear followed by AddRange replaces the cached list as a whole instead of
                // merging into it.
                _friends[ft].Clear();
                _friends[ft].AddRange(res.role_ids);
                // Each pending applicant raises its own FriendHasBeApplied event, so a reply with
                // three ids raises three events.
                if (ft == FriendType.Apply)
                {
                    foreach (ulong roleId in _friends[ft])
                    {
                        EvtDispatcher.Dispatch(GameEvent.FriendHasBeApplied, roleId);
                    }
                }
            }
        }

        public void AddRecent(ulong role_id)
        {
            if (!_friends[FriendType.Recent].Contains(role_id))
            {
                _friends[FriendType.Recent].Add(role_id);
            }
        }

        /// <summary>
        /// The checks run in a fixed order: blacklist, cap, already a friend, already applied. With
        /// a cap of 100 and 100 friends, the result is OUT_NUM even when role_id is already a
        /// friend.
        /// </summary>
        public void AddFriendNtf(ulong role_id)
        {
            _friendCountMax = MiscHash.GetUnit("friend_max_count").value;

            if (_friends[FriendType.Black].Contains(role_id))
            {
                EvtDispatcher.Dispatch(GameEvent.ChatInfoAlert, Language.GetStr("ui_friend_removeFromBlack"));
                return;
            }

            if (_friends[FriendType.Friend].Count >= _friendCountMax)
            {
                EvtDispatcher.Dispatch(GameEvent.OpErrorNtf, (ErrorCode)(FriendErrorCode.OUT_NUM));
                return;
            }

            if (_friends[FriendType.Friend].Contains(role_id))
            {
                EvtDispatcher.Dispatch(GameEvent.OpErrorNtf, (ErrorCode)(FriendErrorCode.ALREADY_FRIEND));
                return;
            }

            // No friend list gains the id here. It only goes into _beApplyPlayer until an answer
            // arrives.
            if (!_beApplyPlayer.Contains(role_id))
            {
                FriendAddNtf req = new FriendAddNtf();
                req.role_id = role_id;
                _channel.Send((uint)MsgId.FriendAddNtf, req);
                _beApplyPlayer.Add(role_id);
            }
            else
                EvtDispatcher.Dispatch(GameEvent.OpErrorNtf, (ErrorCode)(FriendErrorCode.ALREADY_APPLY));
        }

        /// <summary>
        /// A public wrapper around Add that lets callers put an id in any list, skipping
        /// duplicates.
        /// </summary>
        public void AddAllTypesPlayers(FriendType ft, ulong roleID)
        {
            Add(ft, roleID);
        }

        public void FriendPullBlackNtf(ulong roleID)
        {
            // The count check passes while fewer than 50 ids are blacklisted. The local lists then
            // change right after the send.
            if (_friends[FriendType.Black].Count < _blackCountMax)
            {
                FriendPullBlackNtf req = new FriendPullBlackNtf();
                req.role_id = roleID;
                _channel.Send((uint)MsgId.FriendPullBlackNtf, req);
                Remove(FriendType.Friend, roleID);
                Add(FriendType.Black, roleID);
                // This clears every pending request, not only the one for roleID.
                _beApplyPlayer.Clear();
                EvtDispatcher.Dispatch(GameEvent.FriendAfterReFollow, null);
            }
            else
                EvtDispatcher.Dispatch(GameEvent.OpErrorNtf, (ErrorCode)(FriendErrorCode.OUT_NUM));
        }

        /// <summary>
        /// Adds the id only if it is absent, which keeps the list free of duplicates.
        /// </summary>
        void Add(FriendType ft, ulong roleID)
        {
            if (!_friends[ft].Contains(roleID))
            {
                _friends[ft].Add(roleID);
            }
        }

        /// <summary>
        /// List.Remove drops only the first match. The Add path allows only one.
        /// </summary>
        void Remove(FriendType ft, ulong roleID)
        {
            if (_friends[ft].Contains(roleID))
            {
                _friends[ft].Remove(roleID);
            }
        }

        void OnFriendAddTrap(MsgBody mb, int extId)
        {
            FriendAddTrap res = mb.GetValue<FriendAddTrap>(extId);
            // The one applicant is wrapped in a list so it can go through the same PeekSocialInfos
            // check as full list replies.
            List<ulong> role_ids = new List<ulong>() { res.apply_role_id };
            if (SocialInfoHash.PeekSocialInfos(role_ids, (int)MsgId.FriendAddTrap, mb))
            {
                // The event is raised only for an applicant not already in the Apply list.
                if (!_friends[FriendType.Apply].Contains(res.apply_role_id))
                {
                    _friends[FriendType.Apply].Add(res.apply_role_id);
                    EvtDispatcher.Dispatch(GameEvent.FriendHasBeApplied, res.apply_role_id);
                }
            }
        }

        /// <summary>
        /// Answers an application: true accepts and false refuses. The applicant leaves the Apply
        /// list locally either way, and the Friend list is not changed here.
        /// </summary>
        public void FriendBeAddNtf(ulong roleID, bool apply)
        {
            FriendBeAddNtf req = new FriendBeAddNtf();
            req.apply_role_id = roleID;
            req.is_agree = apply;
            _channel.Send((uint)MsgId.FriendBeAddNtf, req);
            Remove(FriendType.Apply, roleID);
            EvtDispatcher.Dispatch(GameEvent.FriendBeAddNtfFriendList, roleID);
        }

        void OnFriendBeAddTrap(MsgBody mb, int extId)
        {
            FriendBeAddTrap res = mb.GetValue<FriendBeAddTrap>(extId);
            // A message whose be_add_role_id is the main role's own id is ignored completely, and
            // the pending set is left alone.
            if (Helper.MainRole.Id == res.be_add_role_id)
            {
                return;
            }
            if (res.is_agree)
            {
                Add(FriendType.Friend, res.be_add_role_id);
                EvtDispatcher.Dispatch(GameEvent.ChatInfoAlert, Language.GetStr("ui_friend_tip_addFriendSuccessed"));
                EvtDispatcher.Dispatch(GameEvent.FriendAfterReFollow, null);
            }
            else
            {
                EvtDispatcher.Dispatch(GameEvent.OpErrorNtf, (ErrorCode)(FriendErrorCode.HAD_DENINED));
            }
            // Any answer, yes or no, clears all pending requests.
            _beApplyPlayer.Clear();
        }

        /// <summary>
        /// The id is dropped from the local list at once and does not wait for the server.
        /// </summary>
        public void FriendRemoveNtf(FriendType ft, ulong roleID)
        {
            FriendRemoveNtf req = new FriendRemoveNtf();
            req.type = (int)ft;
            req.role_id = roleID;
            _channel.Send((uint)MsgId.FriendRemoveNtf, req);
            Remove(ft, roleID);
            EvtDispatcher.Dispatch(GameEvent.FriendAfterReFollow, null);
        }

        /// <summary>
        /// Asks the server to map a role name to an id. No handler for the reply is registered in
        /// this class.
        /// </summary>
        public void FriendFindReq(string name)
        {
            SocialMappingIdReq req = new SocialMappingIdReq();
            req.type = (int)SocialIdType.ROLE_NAME;
            req.name = name;
            _channel.Send((uint)MsgId.SocialMappingIdReq, req);
        }

        void OnFriendApplyNewTrap(MsgBody mb, int extId)
        {
            // This goes through GetFriendListReq, so once Apply has been fetched, this push only
            // raises FriendAfterReFollow.
            GetFriendListReq(FriendType.Apply);
        }

        /// <summary>
        /// Returns the cached list itself, so a caller that changes it changes the cache. An
        /// unknown type gets a new empty list that is not stored.
        /// </summary>
        public List<ulong> GetList(FriendType ft)
        {
            if (_friends.ContainsKey(ft))
                return _friends[ft];
            else
                return new List<ulong>();
        }

        /// <summary>
        /// A false result also raises a NOT_FRIEND error event.
        /// </summary>
        public bool IsFriend(UInt64 id)
        {
            if (_friends[FriendType.Friend].Contains(id))
            {
                return true;
            }
            EvtDispatcher.Dispatch(GameEvent.OpErrorNtf, (ErrorCode)(FriendErrorCode.NOT_FRIEND));
            return false;
        }

    }
}
