using System.Collections.Generic;
using UnityEngine;

namespace Lannono.Base
{
    /// <summary>
    /// The rows of one data table grouped by key: several rows share one id (e.g. every option of
    /// one dialog, every entity of one layout).
    /// </summary>
    public class DataMultiHash<T> where T : class
    {
        private readonly string _name;
        private readonly Dictionary<long, List<T>> _units = new Dictionary<long, List<T>>();
        private readonly List<List<T>> _groups = new List<List<T>>();

        public DataMultiHash(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Appends the row to its key's group, in file order.
        /// </summary>
        public void Add(long key, T unit)
        {
            List<T> group;
            if (!_units.TryGetValue(key, out group))
            {
                group = new List<T>();
                _units.Add(key, group);
                _groups.Add(group);
            }
            group.Add(unit);
        }

        /// <summary>
        /// The rows under the id, or an empty list when there is none; with notice the miss is
        /// logged.
        /// </summary>
        public List<T> GetUnit(int id, bool notice = true)
        {
            List<T> group;
            if (_units.TryGetValue(id, out group))
            {
                return group;
            }
            if (notice)
            {
                Debug.LogError(_name + " key[" + id + "] invalid!");
            }
            return new List<T>();
        }

        /// <summary>
        /// Every group, in the order its first row appears in the file.
        /// </summary>
        public List<List<T>> GetUnits()
        {
            return _groups;
        }
    }
}
