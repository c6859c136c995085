/*
 * A friend-search panel. Awake finds the input, search button, title and result content, and
 * subscribes FriendFind to EVT_FRIEND; OnDestroy removes that subscription. Start wires the search
 * button to SearchRole and the closezone button to PopLayoutMyself. A search sends the typed text
 * as a friend-find request and then clears the box.
 */
using Lannono.Base;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Lannono.UI.Social.Friend
{
    public class FindRoleWidget : Widget<FindRoleWidget>
    {
        protected InputField _input;
        protected Button _search;
        protected Text _title;
        protected Transform _content;

        public override void Awake()
        {
            _input = Utils.FindComponent<InputField>(transform, "InputField");
            _search = Utils.FindComponent<Button>(transform, "InputField/search");
            _title = Utils.FindComponent<Text>(transform, "title");
            _content = transform.Find("element/ScrollView/Content");

            // Registered in Awake and removed in OnDestroy, so the subscription lasts exactly as
            // long as the widget.
            EvtDispatcher.Register((int)EvtID.EVT_FRIEND, FriendFind);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            EvtDispatcher.Remove((int)EvtID.EVT_FRIEND, FriendFind);
        }

        public override void Start()
        {
            base.Start();

            _search.onClick.AddListener(SearchRole);
            Utils.FindComponent<Button>(transform,"closezone").onClick.AddListener(PopLayoutMyself);
        }

        private void SearchRole()
        {
            // Empty text sends nothing, and the box is cleared only after a request has gone out.
            if (_input.text != "")
            {
                Helper.MainRole.Friends.FriendFindReq(_input.text);
                _input.text = "";
            }
        }

        private void FriendFind(object obj)
        {
        }
    }
}
