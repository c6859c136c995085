/*
 * A friend-apply list built on ApplyListWidget, whose OnRefresh only passes through to the base
 * refresh.
 */
using Lannono.Proto.CS;
using Lannono.UI.Common;

namespace Lannono.UI.Social.Friend
{
    public class FriendApplyListWidget : ApplyListWidget<FriendApplyListWidget>
    {
        protected override void OnRefresh()
        {
            base.OnRefresh();
        }
    }
}
