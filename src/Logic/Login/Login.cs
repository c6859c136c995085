/*
 * Drives the connection to the game server. LoginReq opens a TCP client to the address of the
 * server chosen in Dir, registers response handlers on its channel and sends the login request.
 * EnterReq later sets up the role, helper and social modules on that channel and asks to enter
 * with a role. Account and RoleId are remembered, so after Reconnect reopens the same address,
 * SendReconnect can resume the session. TimerHeap must be set before LoginReq because it is handed
 * to the new client.
 */
using System.Collections.Generic;
using Lannono.Net;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Base;
using Lannono.Logic.Culture;
using ProtoBuf;
using Herm;
using UnityEngine;


namespace Lannono.Logic.Login
{
    public class Login : Singleton<Login>
    {
        Channel _channel;
        TcpClient _tcpClient;
        Pair<string, int> _dirAddr;
        private string _appid = "YOUR_APP_ID";
        private string _gameid = "YOUR_GAME_ID";
        public uint Serv_time_secs;
        public uint Serv_time_millisecs;

        public TimerHeap TimerHeap { private get; set; }
        public string Account { get; private set; }
        public ulong RoleId { get; private set; }

        /// <summary>
        /// Handlers are registered before any request is sent, so the login, enter and reconnect
        /// responses all reach this class; the player module is initialized on the same channel.
        /// </summary>
        void Init(Channel channel)
        {
            _channel = channel;
            _channel.Register((ushort)MSGID.MID_LOGIN_RES, OnLoginRes);
            _channel.Register((ushort)MSGID.MID_LOGIN_ENTER_RES, OnLoginEnterRes);
            _channel.Register((ushort)MSGID.MID_LOGIN_RECONNECT_RES, OnLoginReConnectRes);
            Singleton<Player>.Instance.Init(_channel);
        }


        ~Login()
        {
            _channel.Remove((ushort)MSGID.MID_LOGIN_RES, OnLoginRes);
            _channel.Remove((ushort)MSGID.MID_LOGIN_ENTER_RES, OnLoginEnterRes);
        }

        public void LogoutReq()
        {
            TcpClient.Destroy(_channel.TcpClient);
        }

        //游戏验证   1.账号密码 2.渠道SDK 
        public Channel LoginReq(string acc, string loginTime, string sign)
        {
            // The address comes from Dir's current server id and is kept in _dirAddr, so Reconnect
            // reaches the same host and port.
            _dirAddr = Dir.Instance.Address();
            _tcpClient = TcpClient.Create(_dirAddr.First, _dirAddr.Second, TimerHeap,
                                        UI.PreDispatcher.OnPreDispatch, UI.PreDispatcher.WaitCMD,
                                        ErrorMsg);
            // A client without a channel counts as a failed connection: a CONNECT_FAIL error event
            // is raised, nothing is sent and null is returned.
            if (_tcpClient.Channel == null)
            {
                EvtDispatcher.Dispatch((ushort)EventID.ErrorMsg, ErrorCode.CONNECT_FAIL);
                return null;
            }

            Init(_tcpClient.Channel);

            LoginReq msg = new LoginReq();
            msg.account = acc;
            Account = acc;
            msg.appid = _appid;
            msg.gameid = _gameid;
            msg.logintime = loginTime;
            msg.sign = sign;
            // The patch version is read from the ClientVer preference and is empty if it was never
            // saved.
            msg.patch_version = UnityEngine.PlayerPrefs.GetString("ClientVer", "");
            // NeedWaitSend is given the id of the expected login response along with the request
            // id.
            _channel.NeedWaitSend((ushort)MSGID.MID_LOGIN_REQ, msg, (ushort)MSGID.MID_LOGIN_RES);
            return _tcpClient.Channel;
        }
        //重连请求
        public bool  Reconnect()
        {
            // Uses the address saved by the last LoginReq, so LoginReq must have run first.
            return _tcpClient.ReConnect(_dirAddr.First, _dirAddr.Second);

        }
        /// <summary>
        /// 重连后发送的第一个协议
        /// </summary>
        public void SendReconnect()
        {
            string acc = Singleton<Login>.Instance.Account;
            ulong role_id = Singleton<Login>.Instance.RoleId;
            Debug.LogError(role_id);
            Debug.LogError("发送重连请求");

            // Account and RoleId come from the earlier LoginReq and EnterReq; RoleId is still 0 if
            // no role has entered yet.
            LoginReConnectReq msg = new LoginReConnectReq();
            msg.account = acc;
            msg.roleid = role_id;
            msg.uin = 0;
            _channel.Send((ushort)MSGID.MID_LOGIN_RECONNECT_REQ, msg);

        }
        void ErrorMsg(Hades.Net.TcpClient.State state, string msg)
        {
            // Every client state passed to this callback is rebroadcast as a TcpClientState event
            // with the same state.
            EvtDispatcher.Dispatch((ushort)EventID.TcpClientState, state);
            Debug.Log(state.ToString() + msg);
        }

        void OnLoginRes(MsgBody mb, int extId)
        {
            LoginRes res = Extensible.GetValue<LoginRes>(mb, extId);
        }

        public void EnterReq(ulong roleId, LoginRoleInfo roleInfo = null)
        {
            Debug.Log("send LoginEnterReq");
            // RoleHash is initialized with the channel and timer heap before the main role is
            // created in it, and the channel reaches Helper and the social module before the enter
            // request goes out.
            RoleHash.Init(_channel, TimerHeap);
            Helper.AddChannel(_channel);
            Social.SocialInfoHash.Init(_channel);
            RoleHash.CreateMain(roleId);
            LoginEnterReq msg = new LoginEnterReq();
            msg.active_role_id = roleId;
            RoleId = roleId;
            if (roleInfo != null)
            {
                // 角色ID-角色名字-角色等级-服务器ID-服务器名称
                string str = roleInfo.id + "-" + roleInfo.name + "-" + roleInfo.level + "-" + Dir.Instance.CurServerId + "-" + Dir.Instance.ServerName();
                // The fields are joined with hyphens, so role 7 named Ann at level 3, on server 2
                // named East, gives "7-Ann-3-2-East".
                EvtDispatcher.Dispatch((ushort)EventID.LogNewRoleInfo, str);
            }
            _channel.NeedWaitSend((ushort)MSGID.MID_LOGIN_ENTER_REQ, msg, (ushort)MSGID.MID_LOGIN_ENTER_RES);
        }


        private void OnLoginReConnectRes(MsgBody mb, int extId)
        {
            LoginReConnectRes res = Extensible.GetValue<LoginReConnectRes>(mb, extId);
            Debug.LogError("收到重连协议回应 :" + res.re);
            // Only a result of 1 reports true on OnPlayerOffLine; every other value reports false.
            if (res.re == 1)
            {
                EvtDispatcher.Dispatch((ushort)EventID.OnPlayerOffLine, true);
               
            }
            else
            {
                EvtDispatcher.Dispatch((ushort)EventID.OnPlayerOffLine, false);
            }
                
        }
        void OnLoginEnterRes(MsgBody mb, int extId)
        {
            LoginEnterRes res = Extensible.GetValue<LoginEnterRes>(mb, extId);
            // Server time from the enter response is kept in two public fields, whole seconds and
            // milliseconds.
            Serv_time_secs = res.serv_time_secs;
            Serv_time_millisecs = res.serv_time_millisecs;
        }
    }
}
