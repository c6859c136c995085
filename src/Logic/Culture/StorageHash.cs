/*
 * Declares an item store keyed by ulong ids, with current and max counts; the constructor only
 * binds the role channel.
 */
using Lannono.Base;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.Net;
using Herm;

namespace Lannono.Logic.Culture
{
    public class StorageHash : IObjHash<ulong, Item>
    {
        public int CurNum { get; private set; }
        public int MaxNum { get; private set; }
        
        public StorageHash()
        {
            Channel = RoleHash.Channel;
        }
    }
}
