namespace Lannono.Proto.FM
{
    /// <summary>
    /// Numbering of guild attributes read from GuildInfo.
    /// </summary>
    public static class AttrDefine
    {
        /// <summary>
        /// A member's office; a smaller value is a higher office.
        /// </summary>
        public enum GUILD_OFFICE
        {
            CHAIRMAN = 1,
            VICE_CHAIRMAN = 2,
        }

        /// <summary>
        /// Index of a building in GuildInfo.build_levels.
        /// </summary>
        public enum GUILD_BUILD_META
        {
            GUILD_BUILD_HQ = 0,
        }
    }
}
