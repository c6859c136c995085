/*
 * Holds the SceneReviveData rows of "SceneReviveHash" keyed by their id field, for GetUnit to
 * fetch once Load has run.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Revive costs by scene id.
    /// </summary>
    public static class SceneReviveHash
    {
        private static DataHash<SceneReviveData> _hash = new DataHash<SceneReviveData>("SceneReviveHash");

        internal static void Load()
        {
            // A new hash per Load makes a reload replace the revive rows.
            _hash = new DataHash<SceneReviveData>("SceneReviveHash");
            foreach (var unit in WrapperMgr.Read<SceneReviveData>("SceneReviveHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// notice is passed on unchanged to the DataHash lookup.
        /// </summary>
        public static SceneReviveData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
