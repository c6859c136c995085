// Stand-in for the host program's ChatUIScrollRect component (the chat list's scroll view).
using System;
using UnityEngine.UI;

public class ChatUIScrollRect : ScrollRect
{
    // Called when the player drags the list (the host raises it).
    public Action OnDragEventCallback;
}
