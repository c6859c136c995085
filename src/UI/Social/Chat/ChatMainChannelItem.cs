/*
 * A chat channel tab that reports its channel through ChooseChannelEventCallback when its toggle
 * is turned on. Awake hooks the toggle. Init stores the channel and labels the tab with the
 * localized string keyed by the channel's enum name.
 */
using UnityEngine;
using UnityEngine.UI;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.Logic.Social;

namespace Lannono.UI.Social.Chat
{
  public class ChatMainChannelItem : Widget<ChatMainChannelItem>
  {
    public ChannelType mType { get; set; }

    public delegate void ChooseChannelEventHandler(ChannelType type);
    public event ChooseChannelEventHandler ChooseChannelEventCallback;

    private Toggle _toggle;

    public override void Awake()
    {
      _toggle = base.gameObject.GetComponent<Toggle>();
      _toggle.onValueChanged.AddListener(BtnChooseChannelFunc);
    }

    public void Init(ChannelType tabType)
    {
      mType = tabType;
      Utils.FindComponent<Text>(transform, "Text").text = Language.GetStr("ui_channel_" + tabType.ToString());
    }

    public void BtnChooseChannelFunc(bool choose)
    {
      // Only the change to on is reported; turning the toggle off raises nothing.
      if (!choose)
        return;
      if (ChooseChannelEventCallback != null)
          ChooseChannelEventCallback(mType);
    }
  }
}
