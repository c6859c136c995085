/*
 * Keeps the ServerOpenDateData rows of "ServerOpenDateHash" keyed by id, for lookup through
 * GetUnit once Load has filled the hash.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Server open dates by server id.
    /// </summary>
    public static class ServerOpenDateHash
    {
        private static DataHash<ServerOpenDateData> _hash = new DataHash<ServerOpenDateData>("ServerOpenDateHash");

        internal static void Load()
        {
            // Each Load swaps in a fresh hash, so a reload replaces every open date rather than
            // adding to them.
            _hash = new DataHash<ServerOpenDateData>("ServerOpenDateHash");
            foreach (var unit in WrapperMgr.Read<ServerOpenDateData>("ServerOpenDateHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// notice passes through to DataHash.GetUnit.
        /// </summary>
        public static ServerOpenDateData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
