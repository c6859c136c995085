/*
 * Stores the RoleInfoAlways record from the latest SOCIAL_ALWAYS_ROLE_NTF push. It stays null
 * until the first push arrives, and each push replaces the previous record.
 */
using Lannono.Proto;
using CS = Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Net;

namespace Lannono.Logic.Culture
{
    public class RoleAlways
    {
        private Channel _channel;

        public RoleInfoAlways RoleInfoAlways { get; private set; }

        public RoleAlways()
        {
            _channel = RoleHash.Channel;
            _channel.Register((int)CS.Code.SOCIAL_ALWAYS_ROLE_NTF, OnRoleInfoAlwaysNtf);
        }

        private void OnRoleInfoAlwaysNtf(Herm.MsgBody mb, int extId)
        {
            CS.SocialAlwaysRoleNtf msg = mb.GetValue<CS.SocialAlwaysRoleNtf>(extId);
            RoleInfoAlways = msg.role_info;
        }
    }
}
