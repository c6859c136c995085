/*
 * Keeps the ClassesPointData rows in a static hash keyed by their id; Load fills it from the
 * "ClassesPointHash" table, and GetUnit reads it.
 */
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// How each class shares out its free attribute points, by class id.
    /// </summary>
    public static class ClassesPointHash
    {
        private static DataHash<ClassesPointData> _hash = new DataHash<ClassesPointData>("ClassesPointHash");

        internal static void Load()
        {
            // Load starts from a new hash, so calling it again replaces the earlier rows instead
            // of adding to them.
            _hash = new DataHash<ClassesPointData>("ClassesPointHash");
            foreach (var unit in WrapperMgr.Read<ClassesPointData>("ClassesPointHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        public static ClassesPointData GetUnit(int id, bool notice = true)
        {
            return _hash.GetUnit(id, notice);
        }
    }
}
