/*
 * Builds the emoji picker. Awake creates one button per EmojiPath entry under the scroll content,
 * naming it and loading its sprite from the entry's localized name. A click passes the entry's id
 * to the callback stored by Init. Clicks before Init, or with a null callback, do nothing.
 */
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Social.Chat
{
    public class EmojiWidget : Widget<EmojiWidget>
    {
        private Transform _content;
        private UnityAction<int> _onEmojiClick;
        public override void Awake()
        {
            _content = transform.Find("bg/ScrollView/content");
            InitEmoji();
        }

        public void Init(UnityAction<int> callBack)
        {
            _onEmojiClick = callBack;
        }

        private void InitEmoji()
        {
            foreach (var item in EmojiPath.GetUnits())
            {
                var emojiIcon = new GameObject();
                emojiIcon.name = Language.GetStr(item.name);
                emojiIcon.AddComponent<RectTransform>();
                emojiIcon.transform.localScale = Vector3.one;
                emojiIcon.AddComponent<Image>().sprite = ResourceMgr.LoadSprite("Social/Face/" + Language.GetStr(item.name));
                // In C# each foreach pass gets its own item variable, so every button reports its
                // own entry's id.
                emojiIcon.AddComponent<Button>().onClick.AddListener(() => { if (_onEmojiClick != null) _onEmojiClick(item.id); });
                Utils.SetParent(_content, emojiIcon.transform);
            }
        }
    }
}
