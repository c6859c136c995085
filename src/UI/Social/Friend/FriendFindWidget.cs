/*
 * Searches for a role by the typed text and draws one result row into a content transform that the
 * caller passes in. Awake builds its own input bar from a prefab, hides the voice button and
 * relabels send as search. Init must set the content before Start, because Start clears it. A
 * click sends a find request; the EVT_FRIEND reply carries the found role ID, and AddRole draws
 * that role's row once both the role and its social profile are available, either at once or on a
 * later refresh.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Logic.Social;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Lannono.Proto.Com;

namespace Lannono.UI.Social.Friend
{
    public class FriendFindWidget : Widget<FriendFindWidget>
    {
        private Button _btnFind;
        private InputField _input;
        private Transform _content;
        private string _roleTabPath = "Prefabs/UI/Social/Friend/FriendRoleTab";
        /// <summary>
        /// Last found role, shared by FriendFind, OnRefresh and the row's menu handler.
        /// </summary>
        private ulong _roleID;
        public override void Awake()
        {
            GameObject go = ResourceMgr.Instantiate("Prefabs/UI/Social/Friend/FriendInputFieldWidget");
            Utils.SetParent(transform, go.transform);
            go.transform.Find("Button_voice").gameObject.SetActive(false);
            _btnFind = Utils.FindComponent<Button>(go.transform, "Button_send");
            Utils.FindComponent<Text>(_btnFind.transform, "Text").text = Language.GetStr("ui_menu_search");
            _input = Utils.FindComponent<InputField>(go.transform, "InputField");
        }

        /// <summary>
        /// Must run before Start, which clears _content; FriendMainWidget passes the friend list's
        /// content here, so search results replace the list rows.
        /// </summary>
        public void Init(Transform content)
        {
            _content = content;
        }
        public override void Start()
        {
            base.Start();
            _btnFind.onClick.AddListener(OnFindBtnClicked);
            EvtDispatcher.Register((int)EvtID.EVT_FRIEND, FriendFind);
            Utils.DestroyChilds(_content);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)EvtID.EVT_FRIEND, FriendFind);
        }

        private void OnFindBtnClicked()
        {
            if (_input.text != "")
            {
                Helper.MainRole.Friends.FriendFindReq(_input.text);
                _input.text = string.Empty;
            }
        }

        private void FriendFind(object obj)
        {
            // The event payload is unboxed straight to ulong, so a payload of any other type
            // throws.
            _roleID = (ulong)obj;
            // A profile already cached is not fetched again (no 5002 follows): the row is drawn now.
            AddRole();
        }
        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            // Adds command 5002 to the registration list; OnRefresh then draws the row with
            // whatever is cached by that time.
            registerCmds.AddRange(new List<int>()
            {
                5002,
            });
        }

        protected override void OnRefresh()
        {
            AddRole();
        }


        private void AddRole()
        {
            Role role = RoleHash.Create(_roleID);
            SocialInfo rdm = SocialInfoHash.Get(_roleID);
            // If either lookup returns null, nothing is drawn and any previous row stays;
            // otherwise the content is cleared first, so at most one result row is shown.
            if (role != null && rdm != null)
            {
                Utils.DestroyChilds(_content);
                GameObject go = ResourceMgr.Instantiate(_roleTabPath);
                Utils.SetParent(_content, go.transform);
                Utils.FindComponent<Text>(go.transform, "name").text = rdm.name;
                Utils.FindComponent<Text>(go.transform, "id").text = _roleID.ToString();
                ClassesData classes = Career.GetUnit(rdm.career);

                Utils.FindComponent<Text>(go.transform, "classes").text = Language.GetStr(classes.name);
                Utils.FindComponent<Text>(go.transform, "lv").text = rdm.level.ToString();
                Utils.FindComponent<Text>(go.transform, "guild").text = rdm.guild_name;

                Toggle toggle = go.GetComponent<Toggle>();
                // Sharing the content's ToggleGroup keeps one row selected at a time. The menu
                // opens only when the row is switched on and no FriendMenuListWidget exists, and
                // it uses RECENT_TALK, which yields add-friend, invite and blacklist entries.
                toggle.group = _content.GetComponent<ToggleGroup>();
                toggle.onValueChanged.AddListener((bool isOn) =>
                {
                    if (isOn && Widget<FriendMenuListWidget>.GetWidget() == null)
                    {
                            MenuListWidget<FriendMenuListWidget>.CreateMenuList<FriendMenuListWidget>().SetMenu(_roleID, FriendType.RECENT_TALK, go.transform);
                        }
                });
            }
        }
    }
}
