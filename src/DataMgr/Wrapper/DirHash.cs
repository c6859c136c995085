using System.Collections.Generic;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The local server list.
    /// </summary>
    public static class DirHash
    {
        private static Dictionary<string, List<DirData>> _dirs = new Dictionary<string, List<DirData>>();

        internal static void Load()
        {
            _dirs = new Dictionary<string, List<DirData>>();
            foreach (var unit in WrapperMgr.Read<DirData>("DirHash"))
            {
                List<DirData> group;
                if (!_dirs.TryGetValue(unit.group, out group))
                {
                    group = new List<DirData>();
                    _dirs.Add(unit.group, group);
                }
                group.Add(unit);
            }
        }

        /// <summary>
        /// The servers grouped by group name, groups and servers in file order.
        /// </summary>
        public static Dictionary<string, List<DirData>> GetDirs()
        {
            return _dirs;
        }
    }
}
