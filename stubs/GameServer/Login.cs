// Stand-in for the game server: login, the role list, role creation, random names, entering and reconnecting.
using System;
using Herm;
using Lannono.Proto.CS;

namespace GameServer
{
    public partial class Server
    {
        // Random names: a first and a second part, per gender (1 male, 2 female).
        private static readonly string[][] _nameHeads = { new[] { "Ar", "Bran", "Cor", "Dun", "Ed", "Gar", "Hal", "Tor" },
                                                          new[] { "Al", "Bel", "Cel", "Del", "El", "Fae", "Il", "Lin" } };
        private static readonly string[][] _nameTails = { new[] { "ric", "win", "mund", "dan", "bert", "rad", "wulf" },
                                                          new[] { "a", "ine", "wen", "ith", "ora", "essa", "ys" } };

        // LoginReq -> LoginRes: the account is made at its first login.
        private void OnLoginReq(Session session, MsgBody mb)
        {
            LoginReq req = mb.GetValue<LoginReq>(MsgNo.LoginReq);
            Account account;
            if (!_accounts.TryGetValue(req.account, out account))
            {
                account = new Account();
                account.Name = req.account;
                _accounts.Add(account.Name, account);
            }
            Play(session, account);
            LeaveSight(session);
            session.Role = null;

            LoginRes res = new LoginRes();
            res.active_role_id = (int)account.ActiveRoleId;
            Send(session, MsgNo.LoginRes, res);
        }

        // 1801 -> 1802: the account's roles.
        private void OnLoginListReq(Session session, MsgBody mb)
        {
            if (session.Account == null)
            {
                return;
            }
            LoginListRes res = new LoginListRes();
            foreach (Role role in session.Account.Roles)
            {
                LoginRoleInfo info = new LoginRoleInfo();
                info.id = role.Id;
                info.name = role.Info.name;
                info.classes = role.Info.classes;
                info.gender = role.Info.gender;
                info.hair = role.Info.hair;
                info.level = role.Info.level;
                info.equip_pos_ids.AddRange(WornEquips(role));
                res.login_role_infos.Add(info);
            }
            res.active_role_id = session.Account.ActiveRoleId;
            Send(session, MsgNo.LoginListRes, res);
        }

        // 2013 -> 2014 (no body): a name held by any role is refused.
        private void OnRoleCreateReq(Session session, MsgBody mb)
        {
            if (session.Account == null)
            {
                return;
            }
            LoginRoleInfo info = mb.GetValue<RoleCreateReq>(MsgNo.RoleCreateReq).login_role_info;
            if (NameTaken(info.name))
            {
                Send(session, MsgNo.RoleCreateRes, null, 0, (int)ErrorCode.RoleNameExist);
                return;
            }
            if (!_data.Classes.ContainsKey(info.classes))
            {
                Send(session, MsgNo.RoleCreateRes, null, 0, (int)ErrorCode.ERR_SYSTEM);
                return;
            }
            Role role = NewRole(session.Account, info);
            _roles.Add(role.Id, role);
            session.Account.Roles.Add(role);
            session.Account.ActiveRoleId = role.Id;
            Send(session, MsgNo.RoleCreateRes, null);
        }

        // 2027 -> 2028: a name for the gender that no role has yet.
        private void OnRoleRandNameReq(Session session, MsgBody mb)
        {
            int gender = mb.GetValue<RoleRandNameReq>(MsgNo.RoleRandNameReq).gender == (int)RoleGender.Female ? 1 : 0;
            string name;
            int tries = 0;
            do
            {
                name = _nameHeads[gender][_random.Next(_nameHeads[gender].Length)] +
                       _nameTails[gender][_random.Next(_nameTails[gender].Length)];
                // Once the short names run out, a number makes the name free.
                if (++tries > 100)
                {
                    name += tries;
                }
            }
            while (NameTaken(name));

            RoleRandNameRes res = new RoleRandNameRes();
            res.rand_name = name;
            Send(session, MsgNo.RoleRandNameRes, res);
        }

        // LoginEnterReq -> the role's own data, then LoginEnterRes with the server time.
        private void OnLoginEnterReq(Session session, MsgBody mb)
        {
            if (session.Account == null)
            {
                return;
            }
            ulong roleId = mb.GetValue<LoginEnterReq>(MsgNo.LoginEnterReq).active_role_id;
            Role role = session.Account.Roles.Find(r => r.Id == roleId);
            if (role == null)
            {
                Send(session, MsgNo.LoginEnterRes, null, 0, (int)ErrorCode.ERR_SYSTEM);
                return;
            }
            session.Role = role;
            session.Account.ActiveRoleId = role.Id;
            Entered(role);
            SendRoleData(session, role);

            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            LoginEnterRes res = new LoginEnterRes();
            res.serv_time_secs = (uint)(now / 1000);
            res.serv_time_millisecs = (uint)(now % 1000);
            Send(session, MsgNo.LoginEnterRes, res);
        }

        // MID_LOGIN_RECONNECT_REQ -> RES: re is 1 when the account holds the role, which this
        // connection then plays; 0 sends the client back to login.
        private void OnLoginReConnectReq(Session session, MsgBody mb)
        {
            LoginReConnectReq req = mb.GetValue<LoginReConnectReq>(MsgNo.LoginReConnectReq);
            LoginReConnectRes res = new LoginReConnectRes();
            Account account;
            Role role;
            if (_accounts.TryGetValue(req.account, out account) && _roles.TryGetValue(req.roleid, out role) && role.Account == account)
            {
                Play(session, account);
                session.Role = role;
                res.re = 1;
            }
            Send(session, MsgNo.LoginReConnectRes, res);
        }

        // An account is played on one connection: the connection that logs in to it (or reconnects)
        // closes the account's other one.
        private void Play(Session session, Account account)
        {
            foreach (Session other in _sessions.ToArray())
            {
                if (other != session && other.Account == account)
                {
                    other.Close();
                }
            }
            session.Account = account;
        }

        private bool NameTaken(string name)
        {
            foreach (Role role in _roles.Values)
            {
                if (role.Info.name == name)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
