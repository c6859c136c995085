/*
 * Handles the login-side account flow for the single Player instance: fetching the role list,
 * creating a role, requesting a random name and tracking anti-addiction online time. Init must run
 * first, since it stores the channel every request uses and registers the response handlers.
 * Responses update the public fields and then raise events or callbacks for the UI. Online time is
 * seeded from the server's anti-addiction response and then advanced locally on each timer
 * callback, which re-arms the timer with an interval that shrinks as time online grows.
 */
using System;
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Net;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Herm;
using ProtoBuf;
using UnityEngine;

namespace Lannono.Logic.Login
{
    /// <summary>
    /// 玩家
    /// </summary>
    public class Player : Singleton<Player>
    {
        public List<LoginRoleInfo> _loginRoleList = new List<LoginRoleInfo>();
        public UInt64 active_role_id;

        public TimeSpan OnlineTime { get; private set; }

        public UInt64 _playerSelectRole = 0;
        public RoleClassesType _playerSelectJobType = RoleClassesType.ROLE_CLASSES_MIN;
        public int _playerSelectgender = 1;

        public bool _isCreatTosSelectUI = false;

        public Action<string> RandomNameCallBack;
        public string _randomNameValue = "";

        private Timer _antiAddictionTimer;
        public bool IsAntiAddictionRegisterd;
        public bool IsAdult;
        public int IsHint;
        private Channel _channel;

        public void Init(Channel channel)
        {
            IsHint = 0;
            _channel = channel;

            //登录&账户相关
            _channel.Register(MsgNo.LoginListRes, GetLoginRoleListRes);
            _channel.Register(MsgNo.RoleCreateRes, RoleCreateRes);
            _channel.Register(MsgNo.RoleRandNameRes, RoleNameCreateRes);
            _channel.Register(1812, OnAntiAddictionInfoRes);
        }

        private void ResetAntiAddictionTimer()
        {
            if (null != _antiAddictionTimer)
            {
                _antiAddictionTimer.Destoryed = true;
            }

            // The previous timer is flagged Destoryed before a new one is created with the current
            // interval. That interval is also passed as the callback's parameter.
            var interval = GetTimerInterval();
            _antiAddictionTimer = Helper.TimerHeap.CreateTimer(interval, OnTimer, interval);
        }

        private void OnAntiAddictionInfoRes(MsgBody mb, int exId)
        {
            var res = Extensible.GetValue<AntiAddctionInfoRes>(mb, exId);
            IsAdult = res.is_adult;
            IsAntiAddictionRegisterd = res.registered;
            // The server's online_time is in seconds and replaces the locally counted value before
            // the timer is re-armed.
            OnlineTime = TimeSpan.FromSeconds(res.online_time);

            ResetAntiAddictionTimer();
        }

        private void OnTimer(object param)
        {
            // param is the interval passed to CreateTimer, in milliseconds. For example, at 150
            // minutes online the step is 3,600,000 ms, which brings OnlineTime to 210 minutes and
            // the next interval down to 30 minutes.
            OnlineTime = OnlineTime.Add(TimeSpan.FromMilliseconds((int)param));
            ResetAntiAddictionTimer();

            EvtDispatcher.Dispatch(10011);
        }

        private int GetTimerInterval()
        {
            // Under 180 minutes online the step is 60 minutes, from 180 it is 30, and from 300 it
            // is 15. For example, 200 minutes online gives 1,800,000 ms.
            var interval = 60.0;
            if (OnlineTime >= TimeSpan.FromMinutes(300))
            {
                interval = 15.0;
            }
            else if (OnlineTime >= TimeSpan.FromMinutes(180))
            {
                interval = 30.0;
            }

            return (int)TimeSpan.FromMinutes(interval).TotalMilliseconds;
        }

        public void GetLoginRoleListReq()
        {
            var req = new LoginListReq();
            _channel.Send(MsgNo.LoginListReq, req);
        }

        public void AntiAddictionRegisterReq(string name, string id)
        {
            var req = new AntiAddictionRegisterReq { name = name, identification = id };
            _channel.Send(1811, req);
        }

        private void GetLoginRoleListRes(MsgBody mb, int extId)
        {
            var res = Extensible.GetValue<LoginListRes>(mb, extId);
            // The list is replaced wholesale, not merged, before RoleListRes is raised.
            _loginRoleList.Clear();
            _loginRoleList.AddRange(res.login_role_infos);
            active_role_id = res.active_role_id;

            EvtDispatcher.Dispatch((int)EvtType.RoleListRes);
        }

        public void RoleCreateReq(int classes, int gender, int hair, string name)
        {
            var req = new RoleCreateReq();
            // Only classes, name, gender and hair are filled; other LoginRoleInfo fields keep
            // their defaults.
            var roleInfo = new LoginRoleInfo();
            roleInfo.classes = classes;
            roleInfo.name = name;
            roleInfo.gender = gender;
            roleInfo.hair = hair;
            req.login_role_info = roleInfo;
            _channel.Send(MsgNo.RoleCreateReq, req);
        }

        /// <summary>
        /// The response body is not read; the list is fetched again so the new role shows up. A refused
        /// creation (its status prompted by PreDispatcher) leaves the create screen open.
        /// </summary>
        private void RoleCreateRes(MsgBody mb, int extId)
        {
            if (mb.err_code != 0)
            {
                return;
            }
            EvtDispatcher.Dispatch((int)EvtType.RoleCreateSuccess);
            GetLoginRoleListReq();
        }

        public void RoleNameCreateReq(int gender)
        {
            Debug.Log("Send RoleNameCreateReq");

            var req = new RoleRandNameReq();
            req.gender = (int)gender;
            _channel.Send(MsgNo.RoleRandNameReq, req);
        }

        private void RoleNameCreateRes(MsgBody mb, int extId)
        {
            var res = Extensible.GetValue<RoleRandNameRes>(mb, extId);
            _randomNameValue = res.rand_name;
            GetRoleNameHandler();
        }

        /// <summary>
        /// 生成角色姓名 给mono调用 
        /// </summary>
        private void GetRoleNameHandler()
        {
            // Without a registered callback, the name is only kept in _randomNameValue.
            if (RandomNameCallBack != null)
            {
                RandomNameCallBack(_randomNameValue);
            }
        }
    }
}
