/*
 * Loads the EffectHash rows into a DataHash keyed by effect id, and GetUnit looks an effect up
 * there.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Visual effects by id.
    /// </summary>
    public static class EffectHash
    {
        /// <summary>
        /// Set before Load runs, so an early lookup finds a table rather than a null field.
        /// </summary>
        private static DataHash<EffectData> _hash = new DataHash<EffectData>("EffectHash");

        internal static void Load()
        {
            _hash = new DataHash<EffectData>("EffectHash");
            foreach (var unit in WrapperMgr.Read<EffectData>("EffectHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static EffectData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
