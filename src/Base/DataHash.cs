using System.Collections.Generic;
using UnityEngine;

namespace Lannono.Base
{
    /// <summary>
    /// The rows of one data table, each under one key. The tables in Lannono.DataMgr.Wrapper fill
    /// one from their data file and answer their lookups from it. A key is a row id, or two ints
    /// (e.g. an item id and a level) joined by Key.
    /// </summary>
    public class DataHash<T> where T : class
    {
        private readonly string _name;
        private readonly Dictionary<long, T> _units = new Dictionary<long, T>();
        private readonly List<T> _list = new List<T>();

        public DataHash(string name)
        {
            _name = name;
        }

        public static long Key(int a, int b)
        {
            return ((long)a << 32) | (uint)b;
        }

        /// <summary>
        /// A later row with the same key replaces the earlier one in lookups; both stay in GetUnits.
        /// </summary>
        public void Add(long key, T unit)
        {
            _units[key] = unit;
            _list.Add(unit);
        }

        /// <summary>
        /// Returns null when no row has the id; with notice the miss is logged.
        /// </summary>
        public T GetUnit(int id, bool notice = true)
        {
            return Find(id, notice, id);
        }

        public T GetUnit(int a, int b, bool notice = true)
        {
            return Find(Key(a, b), notice, a + "," + b);
        }

        /// <summary>
        /// Every row, in file order.
        /// </summary>
        public List<T> GetUnits()
        {
            return _list;
        }

        private T Find(long key, bool notice, object shownKey)
        {
            T unit;
            if (!_units.TryGetValue(key, out unit) && notice)
            {
                Debug.LogError(_name + " key[" + shownKey + "] invalid!");
            }
            return unit;
        }
    }
}
