/*
 * Holds the scene trigger table read from the "TriggerHash" data file and keyed by each row's id,
 * for lookups of one trigger.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Scene triggers by id.
    /// </summary>
    public static class TriggerHash
    {
        private static DataHash<TriggerData> _hash = new DataHash<TriggerData>("TriggerHash");

        internal static void Load()
        {
            _hash = new DataHash<TriggerData>("TriggerHash");
            foreach (var unit in WrapperMgr.Read<TriggerData>("TriggerHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static TriggerData GetUnit(int id, bool notice = true)
        {
            // notice is passed straight to DataHash, which decides what a missing id returns and
            // whether the miss is logged.
            return _hash.GetUnit(id, notice);
        }
    }
}
