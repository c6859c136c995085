/*
 * Binds one channel row's label and toggle to a saved channel option; the base class updates the
 * shown-channel set, and AutoPlayToggle sends the same change to the auto-play set instead.
 */
using Lannono.Base;
using Lannono.UI.Base;
using Lannono.DataMgr;
using Lannono.Proto.CS;
using UnityEngine;
using UnityEngine.UI;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Option
{
    /// <summary>
    /// 聊天选项设置
    /// </summary>
    class OptionToggle
    {

        public void Init(ChannelType index, GameObject go)
        {
            Toggle togChannel = Utils.FindComponent<Toggle>(go.transform, "Toggle");
            // The label key is "ui_channel_" plus the channel's enum name.
            go.GetComponent<Text>().text = Wrapper.Language.GetStr("ui_channel_" + index);
            // The channel is captured per call, so one instance can bind many rows.
            togChannel.onValueChanged.AddListener((isOn) => ChangeChannel(isOn, (int)index));
        }

        protected virtual void ChangeChannel(bool isOn, int index)
        {
            Helper.MainRole.Option.AddChannelType(isOn, index);
        }
    }

    class AutoPlayToggle : OptionToggle
    {

        protected override void ChangeChannel(bool isOn, int index)
        {
            Helper.MainRole.Option.AddAutoPlayChannel(isOn, index);

        }
    }

}
