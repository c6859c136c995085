/*
 * Runs the lifecycle of hot-fix objects that are not Unity components. An object queued with
 * AddStart waits through one Update and then moves to the run queue. Its Start runs at the
 * beginning of the next Update, followed in that same call by its first Update if it was
 * registered for updates. Destroy calls Destroying at once but defers OnDestroy to the next
 * FixedUpdate, which also drops the object from every list. A map from GameObject to bound objects
 * lets destroying a GameObject tree destroy every object bound anywhere in it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Lannono.Base
{
    public class HotFixBaseMgr
    {
        private List<HotFixBase> _needStart = new List<HotFixBase>();
        private List<HotFixBase> _update = new List<HotFixBase>();
        private List<HotFixBase> _runStart = new List<HotFixBase>();

        private List<HotFixBase> _needDestory = new List<HotFixBase>();
        private List<HotFixBase> _needFixedUpdate = new List<HotFixBase>();
        /// <summary>
        /// Lets DestroyChilds find the objects bound to each node of a tree; SetParent can fold a
        /// child's entries into its parent's.
        /// </summary>
        private Dictionary<GameObject, List<HotFixBase>> _gameObjectToHotFixBases = new Dictionary<GameObject, List<HotFixBase>>();
        public void AddToFixedUpdate(HotFixBase hotFixBase)
        {
            _needFixedUpdate.Add(hotFixBase);
        }

        public void FixedUpdate()
        {

            // Each pending object is taken out of every list before its OnDestroy, so it gets no
            // further tick; its queue entry is removed last.
            while (_needDestory.Count > 0)
            {
                if (_update.Contains(_needDestory[0]))
                {
                    _update.Remove(_needDestory[0]);
                }
                if (_needStart.Contains(_needDestory[0]))
                {
                    _needStart.Remove(_needDestory[0]);
                }
                if (_runStart.Contains(_needDestory[0]))
                {
                    _runStart.Remove(_needDestory[0]);
                }
                if (_needFixedUpdate.Contains(_needDestory[0]))
                {
                    _needFixedUpdate.Remove(_needDestory[0]);
                }
                _needDestory[0].OnDestroy();
                _needDestory.RemoveAt(0);


            }
            for (int i = 0; i < _needFixedUpdate.Count; i++)
            {
                // Objects still waiting for Start are skipped.
                if (!_needStart.Contains(_needFixedUpdate[i]) && !_runStart.Contains(_needFixedUpdate[i]))
                {
                    _needFixedUpdate[i].FixedUpdate();
                }
            }

        }

        public void AddToUpdate(HotFixBase hotFixBase)
        {
            _update.Add(hotFixBase);
        }

        public void Update()
        {
            // Objects queued by these Start calls land in _needStart and so wait for a later
            // frame.
            while (_runStart.Count > 0)
            {
                HotFixBase hotFixBase = _runStart[0];
                _runStart.RemoveAt(0);
                hotFixBase.Start();
            }

            for (int i = 0; i < _update.Count; i++)
            {
                // Objects pending destruction, still queued for Start, or inactive are skipped.
                if (!_needDestory.Contains(_update[i]) && !_needStart.Contains(_update[i]))
                {
                    if (_update[i].IsActive)
                    {
                        _update[i].Update();
                    }
                }
            }
            // Moving the queue only after the loop delays Start by one Update: an object added in
            // frame N starts at the beginning of frame N+1's Update.
            while (_needStart.Count > 0)
            {
                _runStart.Add(_needStart[0]);
                _needStart.RemoveAt(0);
            }

        }

        public void LateUpdate()
        {
            // Every object registered for Update gets LateUpdate, without the destroy, start or
            // IsActive checks that Update applies.
            for (int i = 0; i < _update.Count; i++)
            {
                _update[i].LateUpdate();
            }
        }

        public void AddStart(HotFixBase hotFixBase)
        {
            _needStart.Add(hotFixBase);
        }

        public void AddGameObject(GameObject go, HotFixBase hotFixBase)
        {
            if (!_gameObjectToHotFixBases.ContainsKey(go))
            {
                _gameObjectToHotFixBases.Add(go, new List<HotFixBase>());
            }
            _gameObjectToHotFixBases[go].Add(hotFixBase);
        }
        public void SetParent(GameObject p, GameObject c)
        {
            if (_gameObjectToHotFixBases.ContainsKey(c))
            {
                if (!_gameObjectToHotFixBases.ContainsKey(p))
                {
                    _gameObjectToHotFixBases.Add(p, new List<HotFixBase>());
                }
                // After the merge, destroying p's tree reaches c's objects through p, even if c
                // later leaves p in the hierarchy.
                _gameObjectToHotFixBases[p].AddRange(_gameObjectToHotFixBases[c]);
                _gameObjectToHotFixBases.Remove(c);
            }
        }

        public void Destroy(GameObject go)
        {
            // Hot-fix objects are destroyed children first, before the GameObject itself, which
            // Unity removes later.
            DestroyChilds(go.transform);
            GameObject.Destroy(go);
        }

        public void Destroy(HotFixBase widget)
        {
            // Destroying runs immediately; OnDestroy waits for FixedUpdate.
            _needDestory.Add(widget);
            if (_runStart.Contains(widget))
            {
                _runStart.Remove(widget);
            }
            if (_needStart.Contains(widget))
            {
                _needStart.Remove(widget);
            }
            foreach (List<HotFixBase> list in _gameObjectToHotFixBases.Values)
            {
                list.Remove(widget);
            }
            widget.Destroying();
        }
        public void DestroyChilds(Transform go)
        {
            for (int i = 0; i < go.transform.childCount; i++)
            {
                DestroyChilds(go.transform.GetChild(i));
            }
            if (_gameObjectToHotFixBases.ContainsKey(go.gameObject))
            {
                // A copy is iterated because Destroy removes each entry from this same list.
                List<HotFixBase> temp = new List<HotFixBase>(_gameObjectToHotFixBases[go.gameObject]);
                for (int i = 0; i < temp.Count; i++)
                {
                    Destroy(temp[i]);
                }
                _gameObjectToHotFixBases.Remove(go.gameObject);
            }
        }

        /// <summary>
        /// Returns the first bound object assignable to T, or null when go has no entry or none
        /// matches.
        /// </summary>
        public T GetHotFixComponent<T>(GameObject go) where T : HotFixBase
        {
            if (_gameObjectToHotFixBases.ContainsKey(go))
            {
                for (int i = 0; i < _gameObjectToHotFixBases[go].Count; i++)
                {
                    if (_gameObjectToHotFixBases[go][i] is T)
                    {
                        return _gameObjectToHotFixBases[go][i] as T;
                    }
                }
            }
            return null;
        }
    }
}
