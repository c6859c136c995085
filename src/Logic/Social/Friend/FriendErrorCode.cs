using Lannono.Proto.CS;

namespace Lannono.Logic.Social.Friend
{
    /// <summary>
    /// Friend errors the client raises itself; each is an ErrorCode value, so the prompt shows its
    /// ErrorCode name.
    /// </summary>
    public enum FriendErrorCode
    {
        OUT_NUM = (int)ErrorCode.FRIEND_OUT_NUM,
        ALREADY_FRIEND = (int)ErrorCode.FRIEND_ALREADY_FRIEND,
        ALREADY_APPLY = (int)ErrorCode.FRIEND_ALREADY_APPLY,
        HAD_DENINED = (int)ErrorCode.FRIEND_HAD_DENINED,
        NOT_FRIEND = (int)ErrorCode.FRIEND_NOT_FRIEND,
    }
}
