/*
 * Stores objects by key and creates them on demand. Create and CreateConcrete return the stored
 * object or add a new default-constructed one. Get logs an error for a missing key unless told not
 * to, and Insert overwrites.
 */
using System.Collections.Generic;
using Lannono.Net;
using UnityEngine;

namespace Lannono.Base
{
    public class IObjHash<Key, Obj> where Obj : class, new()
    {
        public Channel Channel { get; set; }
        private Dictionary<Key, Obj> _objs = new Dictionary<Key, Obj>();

        public Obj Create(Key key)
        {
            return CreateConcrete<Obj>(key);
        }

        public Obj CreateConcrete<ConcreteT>(Key key) where ConcreteT : Obj, new()
        {
            // Passing false keeps the missing-key lookup from logging.
            Obj obj = Get(key, false);
            if (obj == null)
            {
                obj = new ConcreteT();
                _objs.Add(key, obj);
            }

            return obj;
        }

        public void Destroy(Key key)
        {
            _objs.Remove(key);
        }

        public void Insert(Key key, Obj obj)
        {
            _objs[key] = obj;
        }

        public Obj Get(Key key, bool log = true)
        {
            Obj obj;
            _objs.TryGetValue(key, out obj);
            // A key stored with a null value counts as missing.
            if (obj == null)
            {
                if (log)
                {
                    Debug.LogError(ToString() + " key[" + key + "] invalid!");
                }
                return null;
            }
            return _objs[key];
        }

        public Dictionary<Key, Obj> Gets()
        {
            // The live dictionary is returned, so a caller's changes affect this store.
            return _objs;
        }

        public ICollection<Obj> GetValues()
        {
            return _objs.Values;
        }

        public void Clear()
        {
            _objs.Clear();
        }
    }
}
