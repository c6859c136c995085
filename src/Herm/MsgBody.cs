using ProtoBuf;

namespace Herm
{
    /// <summary>
    /// The body of one frame on the wire. The header fields are numbered below every message id;
    /// the message itself travels as the extension field numbered by its id (MsgNo), so
    /// GetValue&lt;T&gt;(id) reads it back. A message sent without a body has no extension field.
    /// </summary>
    [ProtoContract]
    public class MsgBody : Extensible
    {
        /// <summary>Status of the answer: 0 is success, other values are ErrorCode/CSErr/MSG_STATUS_CODE codes.</summary>
        [ProtoMember(1)]
        public int err_code;

        /// <summary>Id of the message this body carries.</summary>
        [ProtoMember(2)]
        public int msg_id;

        /// <summary>
        /// The unit (role, monster) a message is for; 0 when it is for no unit in particular.
        /// Channel hands the message to the handlers registered for (unit_id, msg_id).
        /// </summary>
        [ProtoMember(3)]
        public ulong unit_id;

        public T GetValue<T>(int extId)
        {
            return Extensible.GetValue<T>(this, extId);
        }
    }
}
