/*
 * Tracks which unit ids sit in which grid cell of the inherited Visibility grid, and destroys them
 * when their cell drops out of view. Units are filed by the cell of the position given to AddUnit;
 * when Visibility reports cells to unload, every unit in those cells is destroyed through the
 * Scene and the cell entry is dropped.
 */
using System.Collections.Generic;
using Lannono.Base;
using UnityEngine;

namespace Lannono.Logic.Fight
{
    class UnitUnloader : Visibility
    {
        public void AddUnit(ulong id, Vector3 pos)
        {
            // A position outside the grid files the unit under index -1.
            int idx = ConvertIdx(pos);
            if (!_cellUnitIds.ContainsKey(idx))
            {
                _cellUnitIds[idx] = new HashSet<ulong>();
            }
            _cellUnitIds[idx].Add(id);
        }
        public void ClearUnit()
        {
            _cellUnitIds.Clear();
        }
        public bool ContainsUnit(ulong id)
        {
            // Scans every cell, so the cost grows with the number of occupied cells.
            foreach (var ids in _cellUnitIds)
            {
                if (ids.Value.Contains(id))
                {
                    return true;
                }
            }
            return false;
        }
        public void RemoveUnit(ulong id)
        {
            foreach (var ids in _cellUnitIds)
            {
                if (ids.Value.Contains(id))
                {
                    ids.Value.Remove(id);
                    // Stops at the first cell holding the id, so only that one copy is removed.
                    break;
                }
            }
        }

        protected override void IdxChange(HashSet<int> nearbyIdxs, List<int> loadIdxs, List<int> unloadIdxs)
        {
            // Only unloadIdxs is used; nearby and newly loaded cells are ignored here.
            foreach (var itor in unloadIdxs)
            {
                if (_cellUnitIds.ContainsKey(itor))
                {
                    foreach (var unitId in _cellUnitIds[itor])
                    {
                        Singleton<Scene>.Instance.DestroyUnit(unitId);
                    }
                    _cellUnitIds.Remove(itor);
                }
            }
        }

        private Dictionary<int, HashSet<ulong>> _cellUnitIds = new Dictionary<int, HashSet<ulong>>();
    }
}
