// Protocol numbering shared by the messages: guild member offices.
using Lannono.Proto.CS;

namespace Lannono.Proto.Com
{
    public static class LannonoCom
    {
        /// <summary>
        /// A guild member's office as GuildOfficialAppointRes.official carries it (GuildOfficial numbers).
        /// </summary>
        public enum GUILD_MEMBER
        {
            VICE_CHAIRMAN = (int)GuildOfficial.ViceChairman,
            CHAIRMAN = (int)GuildOfficial.Chairman,
        }
    }
}
