/*
 * Hosts the friend window: a drop-down tab list, plus either a FriendListWidget or a
 * FriendChatWidget, both created in Awake and switched with ShowList and ShowChat. Start builds
 * the recent-talk and friend chat tabs, the receive-apply and blacklist list tabs, then the find
 * tab, and subscribes to EVT_FRIEND_REFRESH. Selecting a tab records its type, asks for that list
 * and sets _addSmallTab or _addList. OnRefresh later consumes those flags to rebuild role sub-tabs
 * under the chosen chat tab or rows in the list widget. Picking a role sub-tab opens the chat with
 * that role.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Logic.Social;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Lannono.UI.Social.Friend
{
    public class FriendMainWidget : Widget<FriendMainWidget>
    {
        private DropDownList _dropDownList;
        private FriendListWidget _friendListWidget;
        private FriendChatWidget _friendChatWidget;
        /// <summary>
        /// Type of the currently selected tab, read by GetList and passed to the list widget.
        /// </summary>
        private FriendType _curType;
        /// <summary>
        /// Role in the open chat; reset to 0 on every friend-list refresh.
        /// </summary>
        private ulong _curRole;
        /// <summary>
        /// Chat tab whose role sub-tabs GetList rebuilds.
        /// </summary>
        private GameObject _bigTab;
        private Text _tip;

        /// <summary>
        /// Pending-work flags set by tab selection or EVT_FRIEND_REFRESH and cleared by OnRefresh
        /// after the matching rebuild runs.
        /// </summary>
        private bool _addSmallTab;
        private bool _addList;
        public override void Awake()
        {
            _dropDownList = new DropDownList(transform.Find("element/ScrollView").gameObject, 7f);
            _tip = Utils.FindComponent<Text>(transform, "tip");
            _tip.gameObject.SetActive(false);
            _friendListWidget = Widget<FriendListWidget>.Create();
            Utils.SetParent(transform, _friendListWidget.transform);
            _friendChatWidget = Widget<FriendChatWidget>.Create();
            Utils.SetParent(transform, _friendChatWidget.transform);
        }

        public override void Start()
        {
            base.Start();
            EvtDispatcher.Register((int)EvtID.EVT_FRIEND_REFRESH, OnFriendListRefresh);

            // Tabs are added in this order, and the chat panel is shown first.
            SetChatTab(FriendType.RECENT_TALK);
            SetChatTab(FriendType.ADD_FRIEND);
            SetListTab(FriendType.RECEIVE_APPLY);
            SetListTab(FriendType.ADD_BLACK);
            Find();
            ShowChat();

        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)EvtID.EVT_FRIEND_REFRESH, OnFriendListRefresh);
        }

        /// <summary>
        /// Closes the chat only if the given ID is the open one; Init(0) hides the chat controls.
        /// </summary>
        private void OnFriendIsCloseChat(object obj)
        {
            if (_curRole == (ulong)obj)
            {
                _friendChatWidget.Init(0);
            }
        }

        private string GetStr(FriendType constactsType)
        {
            // Builds the label key from the enum name; for example, FriendType.ADD_FRIEND gives
            // ui_friend_contacts_add_friend.
            return Language.GetStr("ui_friend_contacts_" + constactsType.ToString().ToLower());
        }

        /// <summary> 聊天类型大页签 </summary>
        private void SetChatTab(FriendType curType)
        {
            GameObject bigTab = ResourceMgr.Instantiate("Prefabs/UI/Social/Friend/FriendBigTab");
            Utils.FindComponent<Text>(bigTab.transform, "nochoice/Text").text = GetStr(curType);
            Utils.FindComponent<Text>(bigTab.transform, "choice/Text").text = GetStr(curType);

            Toggle bigTabToggle = bigTab.GetComponent<Toggle>();
            bigTabToggle.onValueChanged.AddListener((bool isOn) =>
            {
                bigTab.transform.Find("nochoice").gameObject.SetActive(!isOn);
                bigTab.transform.Find("choice").gameObject.SetActive(isOn);
                if (isOn)
                {
                    ShowChat();
                    _bigTab = bigTab;
                    _addSmallTab = true;
                    _addList = true;
                    _curType = curType;
                    // Recent talk sends no list request; its sub-tabs are built from data already
                    // held.
                    if (curType != FriendType.RECENT_TALK)
                    {
                        MainRole.Friends.GetFriendListReq(curType);
                    }
                    EnableTip(curType);
                }
            });
            _dropDownList.AddBigTab(bigTab, 0);
        }

        /// <summary>
        /// The tip shows only while the list panel is hidden and the type is recent talk or recent
        /// team; in any other case it stays hidden.
        /// </summary>
        private void EnableTip(FriendType curType)
        {
            _tip.gameObject.SetActive(false);
            if (!_friendListWidget.IsActive)
            {
                if (curType == FriendType.RECENT_TALK)
                {
                    _tip.text = "暂无最近联系人";
                    _tip.gameObject.SetActive(true);
                }
                else if (curType == FriendType.RECENT_TEAM)
                {
                    _tip.text = "暂无最近队友";
                    _tip.gameObject.SetActive(true);
                }
            }
        }

        /// <summary> 查找类型大页签 </summary>
        private void Find()
        {
            GameObject bigTab = ResourceMgr.Instantiate("Prefabs/UI/Social/Friend/FriendBigTab");
            Utils.FindComponent<Text>(bigTab.transform, "nochoice/Text").text = Language.GetStr("ui_friend_contacts_find");
            Utils.FindComponent<Text>(bigTab.transform, "choice/Text").text = Language.GetStr("ui_friend_contacts_find");

            Toggle bigTabToggle = bigTab.GetComponent<Toggle>();
            bigTabToggle.onValueChanged.AddListener((bool isOn) =>
            {
                bigTab.transform.Find("nochoice").gameObject.SetActive(!isOn);
                bigTab.transform.Find("choice").gameObject.SetActive(isOn);
                if (isOn)
                {
                    ShowList();
                    // Both flags are turned off so a pending refresh does not rebuild sub-tabs, or
                    // list rows that would destroy the search result sharing the list's content.
                    _addSmallTab = false;
                    _addList = false;
                    // Only one find widget is made; it writes into the list widget's content, and
                    // deselecting the tab destroys it.
                    FriendFindWidget friendFindWidget = Widget<FriendFindWidget>.GetWidget();
                    if (friendFindWidget == null)
                    {
                        friendFindWidget = Widget<FriendFindWidget>.Create();
                        friendFindWidget.SinkWidget(false);
                        friendFindWidget.Init(_friendListWidget.GetContent());
                        Utils.SetParent(transform, friendFindWidget.transform);
                    }
                }
                else
                {
                    WidgetMgr.DestroyWidget(Widget<FriendFindWidget>.GetWidget());
                }
            });
            _dropDownList.AddBigTab(bigTab, 0);
        }

        private void GetList()
        {
            // A null list leaves the current sub-tabs in place; otherwise they are rebuilt, one
            // per role ID, and Renew is called on the tab.
            List<ulong> list = MainRole.Friends.GetList(_curType);
            if (list != null)
            {
                _dropDownList.DestorySmallTab(_bigTab);
                foreach (ulong item in list)
                {
                    SetSmallTab(item, _bigTab);
                }
                _dropDownList.Renew(_bigTab);
            }
        }

        private void SetSmallTab(ulong roleID, GameObject bigTab)
        {
            GameObject smallTabObj = ResourceMgr.Instantiate("Prefabs/UI/Social/Friend/FriendSmallTab");
            FriendWidgetItem friendWidgetItem = new FriendWidgetItem();
            friendWidgetItem.Init(roleID, _curType, smallTabObj);
            Toggle smallTab = smallTabObj.GetComponent<Toggle>();
            // Each sub-tab captures its own roleID, so switching it on opens the chat with that
            // role.
            smallTab.onValueChanged.AddListener((bool isOn) =>
            {
                if (isOn)
                {
                    ShowChat();
                    _curRole = roleID;
                    _friendChatWidget.Init(_curRole);
                }
            });
            _dropDownList.AddSmallTab(bigTab, smallTabObj);
        }

        /// <summary> 列表类型大页签 </summary>
        private void SetListTab(FriendType type)
        {
            GameObject bigTab = ResourceMgr.Instantiate("Prefabs/UI/Social/Friend/FriendBigTab");
            // Unlike the other tabs, list tabs are parented straight into the drop-down content
            // and joined to its ToggleGroup.
            Utils.SetParent(_dropDownList._content.transform, bigTab.transform);
            Utils.FindComponent<Text>(bigTab.transform, "nochoice/Text").text = GetStr(type);
            Utils.FindComponent<Text>(bigTab.transform, "choice/Text").text = GetStr(type);

            Toggle toggle = bigTab.GetComponent<Toggle>();
            toggle.group = _dropDownList._content.GetComponent<ToggleGroup>();
            toggle.onValueChanged.AddListener((bool isOn) =>
            {
                bigTab.transform.Find("nochoice").gameObject.SetActive(!isOn);
                bigTab.transform.Find("choice").gameObject.SetActive(isOn);
                if (isOn)
                {
                    ShowList();
                    _curType = type;
                    // Sets only _addList, so OnRefresh rebuilds list rows for this type rather
                    // than sub-tabs.
                    _addSmallTab = false;
                    _addList = true;
                    MainRole.Friends.GetFriendListReq(type);
                    _tip.gameObject.SetActive(false);
                }
            });
        }

        private void ShowList()
        {
            _friendListWidget.gameObject.SetActive(true);
            _friendChatWidget.gameObject.SetActive(false);
        }

        private void ShowChat()
        {
            _friendListWidget.gameObject.SetActive(false);
            _friendChatWidget.gameObject.SetActive(true);
        }
        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>()
            {
                5302,
            });
        }

        protected override void OnRefresh()
        {
            // Keeps the tip drawn above its sibling elements.
            _tip.transform.SetAsLastSibling();
            if (_addSmallTab)
            {
                GetList();
                _addSmallTab = false;
            }
            // List rows are rebuilt only while the list panel is active; otherwise _addList stays
            // set for a later refresh.
            if (_addList && _friendListWidget.gameObject.activeSelf)
            {
                _friendListWidget.Init(_curType);
                _addList = false;
            }
        }

        private void OnFriendListRefresh(object obj)
        {
            // Marks for rebuild only the panel that is visible, drops the current chat role,
            // clears the chat panel, then refreshes at once.
            if (_friendChatWidget.gameObject.activeSelf)
            {
                _addSmallTab = true;
            }
            if (_friendListWidget.gameObject.activeSelf)
            {
                _addList = true;
            }
            _curRole = 0;
            _friendChatWidget.widgetReset();
            OnRefresh();
        }

        public void Chat(ulong role_id)
        {
            // Requests the friend list and opens the chat directly, without selecting a sub-tab.
            MainRole.Friends.GetFriendListReq(FriendType.ADD_FRIEND);
            _curRole = role_id;
            _friendChatWidget.Init(role_id);
        }
    }
}
