/*
 * Holds the server directory for the login screen: the server groups, the selected server id and
 * the account uin. The constructor fills the groups from the local directory table. ServerGetRes
 * can replace them with groups sent by the server, together with server infos and the servers
 * where the account has roles. Address and ServerName both search all groups for the entry whose
 * id equals CurServerId, so the id has to be set before a connection to it is opened.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Net;
using Lannono.Proto.CS;
using ProtoBuf;
using Lannono.Proto.Com;

namespace Lannono.Logic.Login
{
    public class Dir : Singleton<Dir>
    {
        public List<ServerDataGroup> ServerDataGroups { get; private set; }
        public List<ServerInfo> ServerInfos { get; private set; }
        public List<ServerRoleInfo> LoginedServers { get; private set; }

        uint _uin;
        int _curServerId;
        Channel _channel;

        public Dir()
        {
            ServerDataGroups = new List<ServerDataGroup>();
            ServerInfos = new List<ServerInfo>();
            InitServerDataGroups();
        }

        void InitServerDataGroups()
        {
            // Each directory table key becomes one group name, and its entries are copied field by
            // field into protocol ServerData objects, so local groups and server-sent groups share
            // one shape.
            foreach (var group in Hades.DataMgr.Wrapper.DirHash.GetDirs())
            {
                Proto.CS.ServerDataGroup serverDataGroup = new Proto.CS.ServerDataGroup();
                serverDataGroup.group_name = group.Key;
                for (int i = 0; i < group.Value.Count; i++)
                {
                    var data = group.Value[i];
                    Proto.CS.ServerData serverData = new Proto.CS.ServerData();
                    serverData.id = data.id;
                    serverData.is_gated_domain = data.is_gated_domain;
                    serverData.is_recommend = data.is_recommend;
                    serverData.is_updated_domain = data.is_updated_domain;
                    // The name is stored after passing through the language table, not as the raw
                    // key.
                    serverData.name = Hades.DataMgr.Wrapper.Language.GetStr(data.name);
                    serverData.status = data.status;
                    serverData.statusSpecified = data.statusSpecified;
                    serverData.updated_host = data.updated_host;
                    serverData.gated_host = data.gated_host;
                    serverData.gated_port = data.gated_port;

                    serverDataGroup.server_datas.Add(serverData);
                }

                this.ServerDataGroups.Add(serverDataGroup);
            }
        }

        public void Init(uint uin)
        {
            // The uin is kept for the server list request built in GetServerReq, and raising
            // OnShowDirUI lets the directory UI draw the groups.
            _uin = uin;
            EvtDispatcher.Dispatch((ushort)EventID.OnShowDirUI);
        }

        public void UnInit()
        {
            if (_channel != null)
            {
                TcpClient.Destroy(_channel.TcpClient);
            }
        }

        public Pair<string, int> Address()
        {
            foreach (var group in ServerDataGroups)
            {
                foreach (var server in group.server_datas)
                {
                    if (server.id == _curServerId)
                        return new Pair<string, int>(server.gated_host, server.gated_port);
                }
            }
            // An unmatched id, such as the default 0, yields an empty host and port 0 instead of
            // null, so callers always receive a pair.
            return new Pair<string, int>("", 0);
        }

        public int CurServerId
        {
            set { _curServerId = value; }
            get { return _curServerId; }
        }

        public string ServerName()
        {
            foreach (var group in ServerDataGroups)
            {
                foreach (var server in group.server_datas)
                {
                    if (server.id == _curServerId)
                        return Hades.DataMgr.Wrapper.Language.GetStr(server.name);
                }
            }
            // With no match, the label falls back to the localized select-server prompt.
            return Hades.DataMgr.Wrapper.Language.GetStr("ui_dir_selectserver");
        }

        void GetServerReq()
        {
            ServerGetReq msg = new ServerGetReq();
            msg.uin = _uin;
            msg.server_list_version = "";
            msg.client_version = 0;
            _channel.Send((ushort)MSGID.MID_SERVER_GET_REQ, msg);
        }

        void ServerGetRes(Herm.MsgBody mb, int extId)
        {
            ServerGetRes res = Extensible.GetValue<ServerGetRes>(mb, extId);
            // The server's current id overwrites any local selection. Both lists are cleared
            // before refilling, so local table entries do not remain beside the server ones.
            _curServerId = res.cur_server_id;
            ServerDataGroups.Clear();
            ServerDataGroups.AddRange(res.server_data_groups);
            ServerInfos.Clear();
            ServerInfos.AddRange(res.server_infos);
            // The response's role list is kept as it is rather than copied, and LoginedServers
            // stays null until the first response arrives.
            LoginedServers = res.server_role_infos;
            EvtDispatcher.Dispatch((ushort)EventID.OnShowDirUI);
        }
    }
}
