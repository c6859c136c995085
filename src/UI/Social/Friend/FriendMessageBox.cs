/*
 * Turns friend events into message boxes. The constructor subscribes three handlers and the
 * finalizer removes them. An add event asks whether to accept the request and sends the answer
 * either way. An exists event shows an already-friend or already-enemy note, and a remove event
 * shows a note with the removed name.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Social;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.UI.Common;
using UnityEngine;

namespace Lannono.UI.Social.Friend
{
    public class FriendMessageBox
    {
        public FriendMessageBox()
        {
            EvtDispatcher.Register((int)EvtID.EVT_ADD_FRIEND, FriendAdd);
            EvtDispatcher.Register((int)EvtID.EVT_FRIEND_EXIST, FriendExistContacts);
            EvtDispatcher.Register((int)EvtID.EVT_REMOVE_FRIEND, FriendRemove);
        }
        ~FriendMessageBox()
        {
            EvtDispatcher.Remove((int)EvtID.EVT_ADD_FRIEND, FriendAdd);
            EvtDispatcher.Remove((int)EvtID.EVT_FRIEND_EXIST, FriendExistContacts);
            EvtDispatcher.Remove((int)EvtID.EVT_REMOVE_FRIEND, FriendRemove);
        }

        private void FriendAdd(object obj)
        {
            ulong ID = (ulong)obj;
            SocialInfo playerData = SocialInfoHash.Get(ID);
            // The payload is the requesting role's ID; the callback forwards the bool, so both
            // choices send a reply.
            MessageBox.Open(string.Format(Language.GetStr("ui_friend_add"), playerData.name),
                (bool accept) =>
                {
                    Helper.MainRole.Friends.FriendBeAddNtf(ID, accept);
                }, Language.GetStr("ui_text_accept"));
        }

        private void FriendExistContacts(object obj)
        {
            // Types other than friend and enemy show nothing.
            switch ((FriendType)obj)
            {
                case FriendType.ADD_FRIEND:
                    MessageBox.Open(Language.GetStr("ui_friend_isfriend"),null, "确认");
                    break;
                case FriendType.ADD_ENEMY:
                    MessageBox.Open(Language.GetStr("ui_friend_isenemy"), null, "确认");
                    break;
            }
        }

        private void FriendRemove(object obj)
        {
            // The payload is read with as string, so a non-string payload formats in as an empty
            // name.
            MessageBox.Open(string.Format(Language.GetStr("ui_friend_remove"), obj as string), null, "确认");
        }
    }
}
