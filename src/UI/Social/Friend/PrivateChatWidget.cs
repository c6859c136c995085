/*
 * A tabbed private-chat panel. Awake makes the close zone pop this layout and caches the input
 * field and the dialog content. GetItemPath gives the tab prefab path. The title and tab-change
 * overrides add no titles and take no action.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using Lannono.Logic.Social;
using Lannono.UI.Common;
using Lannono.Proto.CS;
using Lannono.Proto.Com;

namespace Lannono.UI.Social.Friend
{
    public class PrivateChatWidget : TabWidget<PrivateChatWidget>
    {
        InputField _inputText;
        Transform _dialogContent;

        public override void Awake()
        {
            Button _closeBtn = Utils.FindComponent<Button>(transform, "closezone");
            _closeBtn.onClick.AddListener(PopLayoutMyself);

            _inputText = Utils.FindComponent<InputField>(transform, "InputField");
            _dialogContent = transform.Find("dialog/Content");
        }
        protected override void OnGetTitles(List<string> titles)
        {
        }
        /// <summary>
        /// TabWidget presumably instantiates each tab from this prefab path.
        /// </summary>
        protected override string GetItemPath()
        {
            return "Prefabs/UI/Social/Friend/PrivateChatTab";
        }

        protected override void OnTabChange(bool isOn, int tabIdx)
        {
        }
    }
}
