/*
 * Keeps the scene rows of "SceneHash" keyed by id. It offers a direct lookup by id and a linear
 * search by layout id, and both need Load to have run.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Scenes by id.
    /// </summary>
    public static class SceneHash
    {
        private static DataHash<SceneData> _hash = new DataHash<SceneData>("SceneHash");

        internal static void Load()
        {
            // Rebuilt from a new hash on each Load, so old scenes do not survive a reload.
            _hash = new DataHash<SceneData>("SceneHash");
            foreach (var unit in WrapperMgr.Read<SceneData>("SceneHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static SceneData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }

        /// <summary>
        /// The first scene that uses the layout, or null.
        /// </summary>
        public static SceneData GetSceneByLayout(int layoutId)
        {
            // List.Find returns the first match in GetUnits order, or null when no scene uses the
            // layout. When two scenes share a layout, only the first of them is returned.
            return _hash.GetUnits().Find(e => e.layout_id == layoutId);
        }
    }
}
