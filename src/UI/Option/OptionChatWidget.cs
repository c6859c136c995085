/*
 * Fills the chat tab with two lists of channel toggles, one for which channels are shown and one
 * for which are auto-played. Awake finds both scroll contents, then builds one row per channel key
 * in the chat manager's ChatInfoItemDic for each list. A row is unticked where the saved option
 * set lacks its channel, and an OptionToggle or AutoPlayToggle binds the row's label and save
 * handler.
 */
using Lannono.UI.Base;
using Lannono.Base;
using Lannono.Logic.Social;
using Lannono.Proto.CS;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Option
{
    class OptionChatWidget : Widget<OptionChatWidget>
    {
        //UI
        private Transform _showChatContennt;
        private Transform _playChatContennt;

        public override void Awake()
        {
            _showChatContennt = Utils.FindComponent<Transform>(transform, "bg/Text_chatOption/ScrollView/Content");
            _playChatContennt = Utils.FindComponent<Transform>(transform, "bg/Text_autoPlayVoice/ScrollView/Content");
            GetChannelToggles();
            GetAutoPlayChannelToggles();
        }

        private void GetChannelToggles()
        {
            // One OptionToggle serves every row; it holds no state, and each listener captures its
            // own channel.
            OptionToggle op = new OptionToggle();
            foreach (KeyValuePair<ChannelType, Queue<ChatInfoItem>> item in Singleton<ChatMgr>.Instance.ChatInfoItemDic)
            {
                ChannelType im = item.Key;
                GameObject go = ResourceMgr.Instantiate("Prefabs/UI/Option/ChannelToggle");
                if (!Helper.MainRole.Option.ShowChannel.Contains((int)im))
                {
                    // Unticked before Init adds the listener, so this setup change does not fire
                    // ChangeChannel and write the option back.
                    Utils.FindComponent<Toggle>(go.transform, "Toggle").isOn = false;
                }
                op.Init(im, go);
                Utils.SetParent(_showChatContennt, go.transform);
            }
        }

        /// <summary>
        /// As GetChannelToggles, from the saved auto-play channels.
        /// </summary>
        private void GetAutoPlayChannelToggles()
        {
            AutoPlayToggle autoCioe = new AutoPlayToggle();
            foreach (KeyValuePair<ChannelType, Queue<ChatInfoItem>> item in Singleton<ChatMgr>.Instance.ChatInfoItemDic)
            {
                ChannelType im = item.Key;
                GameObject go = ResourceMgr.Instantiate("Prefabs/UI/Option/ChannelToggle");
                if (!Helper.MainRole.Option.AutoPlayChannel.Contains((int)im))
                {
                    Utils.FindComponent<Toggle>(go.transform, "Toggle").isOn = false;
                }
                autoCioe.Init(im, go);
                Utils.SetParent(_playChatContennt, go.transform);
            }
        }
    }
}
