/*
 * Server picker for the login flow. Start builds the left column: one tab per server group from
 * DirHash, then a final tab for logged-in roles. Turning a tab on rebuilds the right column with
 * that group's servers. Choosing a server saves its id in PlayerPrefs under "DefaultServerID" and
 * in Dir.CurServerId, dispatches SERVERLIST_SELECTED, and destroys LoginTopWidget and this widget.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Logic.Login;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Login
{
    public class ServerListWidget : Widget<ServerListWidget>
    {
        private Transform _serverTabs = null;
        private Transform _serverItems = null;
        private string _serverListTabPath = "Prefabs/UI/Login/ServerListTab";
        private string _serverItemTabPath = "Prefabs/UI/Login/ServerItemTab";
        public override void Awake()
        {
            _serverTabs = transform.Find("LeftList/VerticalScrollRect/Container");
            _serverItems = transform.Find("RightList/VerticalScrollRect/Container");

        }

        public override void Start()
        {
            base.Start();
            InitServerGroup();
        }

        private void InitServerGroup()
        {
            // Old tabs are destroyed first, so rebuilding does not duplicate entries.
            Utils.DestroyChilds(_serverTabs);
            var defaultOn = true;
            var serverGroups = DataMgr.Wrapper.DirHash.GetDirs();
            foreach (var serverGroup in serverGroups)
            {
                var go = ResourceMgr.Instantiate(_serverListTabPath);
                Utils.SetParent(_serverTabs, go.transform);

                var toggle = Utils.FindComponent<Toggle>(go.transform, "AreaButton");
                toggle.group = _serverTabs.GetComponent<ToggleGroup>();
                // Each foreach pass gets its own serverGroup in C#, so every listener rebuilds the
                // list for its own group, with Key as the label and Value as the servers.
                toggle.onValueChanged.AddListener((isOn) =>
                {
                    toggle.transform.Find("nochoice").gameObject.SetActive(!isOn);
                    toggle.transform.Find("choice").gameObject.SetActive(isOn);
                    if (isOn)
                    {
                        InitServerItem(serverGroup.Value);
                    }
                });
                Utils.FindComponent<Text>(go.transform, "AreaButton/choice/Text").text = serverGroup.Key;
                Utils.FindComponent<Text>(go.transform, "AreaButton/nochoice/Text").text = serverGroup.Key;
                if (defaultOn)
                {
                    // isOn is set after the listener is attached, so if the value changes, the
                    // listener fills the right column with the first group.
                    toggle.isOn = true;
                    defaultOn = false;
                }
            }
            
            //已登角色
            var logined = ResourceMgr.Instantiate(_serverListTabPath);
            Utils.SetParent(_serverTabs, logined.transform);
            var logintoggle = Utils.FindComponent<Toggle>(logined.transform, "AreaButton");
            logintoggle.group = _serverTabs.GetComponent<ToggleGroup>();
            logintoggle.onValueChanged.AddListener((isOn) =>
            {
                logintoggle.transform.Find("nochoice").gameObject.SetActive(!isOn);
                logintoggle.transform.Find("choice").gameObject.SetActive(isOn);
                if (isOn)
                {
                    // The logged-in tab passes an empty list, so choosing it only clears the right
                    // column.
                    InitServerItem(new List<DirData>());
                }
            });
            Utils.FindComponent<Text>(logined.transform, "AreaButton/choice/Text").text = DataMgr.Wrapper.Language.GetStr("ui_login_logined");
            Utils.FindComponent<Text>(logined.transform, "AreaButton/nochoice/Text").text = DataMgr.Wrapper.Language.GetStr("ui_login_logined");
        }

        private void InitServerItem(List<DirData> servers)
        {
            // Existing items are cleared on every tab switch, so the right column shows only the
            // current group.
            Utils.DestroyChilds(_serverItems);
            foreach (var item in servers)
            {
                var go = ResourceMgr.Instantiate(_serverItemTabPath);
                Utils.SetParent(_serverItems, go.transform);

                var toggle = Utils.FindComponent<Toggle>(go.transform, "Button");
                toggle.group = _serverTabs.GetComponent<ToggleGroup>();
                toggle.onValueChanged.AddListener((isOn) =>
                {
                    if (isOn)
                    {
                        // The id is saved to PlayerPrefs and to Dir before the notification, so
                        // listeners of SERVERLIST_SELECTED can read the new server.
                        PlayerPrefs.SetInt("DefaultServerID", item.id);
                        Singleton<Dir>.Instance.CurServerId = item.id;
                        EvtDispatcher.Dispatch((uint)Notifies.SERVERLIST_SELECTED, null);
                        Widget<LoginTopWidget>.GetWidget().DestroyMyself();
                        DestroyMyself();
                    }
                });
                Utils.FindComponent<Text>(go.transform, "Button/Text").text = DataMgr.Wrapper.Language.GetStr(item.name);
            }
        }
    }
}
