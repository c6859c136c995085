/*
 * Builds a single line of chat. Init sets the localized channel label and the channel tag sprite,
 * both chosen by the channel value. It then composes rich text from the sender name, colored, plus
 * the message or a fixed voice prompt. Last, it sizes the background and the item itself to the
 * text's preferred height.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Base;
using Lannono.UI.Base;
using Lannono.Logic.Social;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Common;
using Lannono.Proto.CS;
using Lannono.Proto.FM;

namespace Lannono.UI.Social.Chat
{
    public class ChatUIItem : CustomUI
    {
        private Image _bgContent;
        private TextPic _txtContent;
        private Text _txtChannel;
        private Image _chatTag;

        private string _path;
        private ChannelType _type;

        public ChannelType Type { get { return _type; } set { _type = value; } }

        public override void Awake()
        {
            _path = "Social/Chat/chat_tag0";
            _bgContent = Utils.FindComponent<Image>(transform, "bg_content");
            _txtContent = Utils.FindComponent<Transform>(transform, "bg_content/Text_content").gameObject.AddComponent<TextPic>();
            _txtContent.InitTextPic(Color.white, 18, VerticalWrapMode.Truncate, "Prefabs/UI/Font/ScrollFont");
            _txtChannel = Utils.FindComponent<Text>(transform, "chat_tag/Text_channel");
            _chatTag = Utils.FindComponent<Image>(transform, "chat_tag");
        }

        public void Init(ChatInfoItem item)
        {
            Type = item.Type;
            _txtChannel.text = Language.GetStr("ui_chattag_" + item.Type.ToString());
            bool recordFlag = item.RecordLength > 0;

            // Sender 0 gets no name prefix, so the line starts directly with the content.
            if (item.Sender == 0)
                _txtContent.text = string.Empty;
            else
                _txtContent.text = "<color=" + "#00ffffff" + ">" + item.Name + "：" + "</color>";

            // Voice messages (RecordLength above 0) show a fixed prompt text in place of Msg.
            if (recordFlag)
                _txtContent.text += "请到主面板接听语音";
            else
                _txtContent.text += item.Msg;
            
            // _path already ends in "0", so channel value 2 loads "Social/Chat/chat_tag02".
            _chatTag.sprite = ResourceMgr.LoadSprite(_path + (int)item.Type);
            // The width is fixed at 313 and the height follows the text. The text is then moved to
            // the background's center using half of each size.
            _bgContent.rectTransform.sizeDelta = new Vector2(313, _txtContent.preferredHeight);
            _txtContent.transform.localPosition = new Vector3(_bgContent.rectTransform.sizeDelta.x / 2, -_bgContent.rectTransform.sizeDelta.y / 2, 0);
            // The row keeps its width and takes the text height plus 5 as a margin.
            Utils.RectTransform(transform).sizeDelta = new Vector2(Utils.RectTransform(transform).sizeDelta.x, _txtContent.preferredHeight + 5);
        }
    }
}
