/*
 * Splits a scene into a grid of cells and, as a position moves, works out which cells enter and
 * leave the 3x3 block around the current cell. Move filters small steps, GenIdxs diffs the new
 * block against the previous one into load and unload lists, and IdxChange passes them to
 * subclasses. SceneId must run before Move for a new scene, since it resets the tracking state and
 * loads grid size, cell size and origin from the scene table.
 */
using System;
using System.Collections.Generic;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using UnityEngine;

namespace Lannono.Logic.Fight
{
    class Visibility
    {
        public string SceneName { get; private set; }
        public void Move(Vector3 pos)
        {
            // Only a move of more than 16 units on x or z is checked, and _prePos is updated only
            // then, so small steps add up until they pass the limit.
            if (Math.Abs(pos.x - _prePos.x) > 16
                || Math.Abs(pos.z - _prePos.z) > 16)
            {
                if (GenIdxs(pos))
                {
                    // Nearby cells are filled only on the first accepted move after SceneId and
                    // are empty on later calls; out-of-grid corners add -1 to the set.
                    _nearbyIdxs.Clear();
                    if (_firstEnter)
                    {
                        _firstEnter = false;
                        _nearbyIdxs.Add(ConvertNearbyIdx(pos, 7, 7));
                        _nearbyIdxs.Add(ConvertNearbyIdx(pos, 7, -7));
                        _nearbyIdxs.Add(ConvertNearbyIdx(pos, -7, 7));
                        _nearbyIdxs.Add(ConvertNearbyIdx(pos, -7, -7));
                    }
                    IdxChange(_nearbyIdxs, _loadIdxs, _unloadIdxs);
                }
                _prePos = pos;
            }
        }

        public void SceneId(int id, int rowFactor = 1, int colFactor = 1)
        {
            _firstEnter = true;
            _preIdx = -1;
            _preVisibleIdxs.Clear();
            SceneData data = SceneHash.GetUnit(id, true);
            // Factors split each cell: for example 16 rows with rowFactor 2 become 32 rows, each
            // half the table width; _prePos is not reset here.
            _rowCount = data.cell_row_count * rowFactor;
            _colCount = data.cell_col_count * colFactor;
            _cellLength = data.cell_length / colFactor;
            _cellWidth = data.cell_width / rowFactor;
            _originX = data.origin_x;
            _originZ = data.origin_z;
            SceneName = Language.GetStr(data.name);
        }

        private int ConvertIdx(int row, int col)
        {
            int idx = -1;
            if (row >= 0 && row < _rowCount && col >= 0 && col < _colCount)
            {
                // Indexes are 1-based row-major, so -1 means outside the grid; for example with 16
                // columns row 2, column 3 gives 2*16+3+1 = 36.
                idx = row * _colCount + col + 1;
            }
            return (idx);
        }
        public int ConvertIdx(Vector3 pos)
        {
            // The int cast truncates toward zero, so an offset between minus one cell and zero
            // also lands in row or column 0.
            int row = (int)((pos.z + _originZ) / _cellWidth);
            int col = (int)((pos.x + _originX) / _cellLength);
            return ConvertIdx(row, col);
        }

        private int ConvertNearbyIdx(Vector3 pos, float offsetX, float offsetZ)
        {
            Vector3 newPos = new Vector3(pos.x + offsetX, pos.y, pos.z + offsetZ);
            return ConvertIdx(newPos);
        }
        private void AddIdx(int row, int col, HashSet<int> idxs)
        {
            int idx = ConvertIdx(row, col);
            if (idx != -1)
            {
                idxs.Add(idx);
            }
        }
        /// <summary>
        /// 处理怪物加载
        /// </summary>
        private bool GenIdxs(Vector3 pos)
        {
            int row = (int)((pos.z + _originZ) / _cellWidth);
            int col = (int)((pos.x + _originX) / _cellLength);
            int idx = ConvertIdx(row, col);
            // Staying in the same cell changes nothing and returns false, so IdxChange is not
            // called.
            if (_preIdx == idx)
            {
                return false;
            }

            _loadIdxs.Clear();
            _unloadIdxs.Clear();
            _curVisibleIdxs.Clear();
            // Neighbours outside the grid are skipped, so a corner cell's block has only 4 cells.
            AddIdx(row - 1, col - 1, _curVisibleIdxs);
            AddIdx(row - 1, col, _curVisibleIdxs);
            AddIdx(row - 1, col + 1, _curVisibleIdxs);
            AddIdx(row, col - 1, _curVisibleIdxs);
            AddIdx(row, col, _curVisibleIdxs);
            AddIdx(row, col + 1, _curVisibleIdxs);
            AddIdx(row + 1, col - 1, _curVisibleIdxs);
            AddIdx(row + 1, col, _curVisibleIdxs);
            AddIdx(row + 1, col + 1, _curVisibleIdxs);

            // Load cells are in the new block but not the old one; unload cells are in the old
            // block but not the new one.
            foreach (int tmpIdx in _curVisibleIdxs)
            {
                if (!_preVisibleIdxs.Contains(tmpIdx))
                {
                    _loadIdxs.Add(tmpIdx);
                }
            }

            foreach (int tmpIdx in _preVisibleIdxs)
            {
                if (!_curVisibleIdxs.Contains(tmpIdx))
                {
                    _unloadIdxs.Add(tmpIdx);
                }
            }
            // The new block becomes the baseline for the next diff.
            _preVisibleIdxs.Clear();
            foreach (int tmpIdx in _curVisibleIdxs)
            {
                _preVisibleIdxs.Add(tmpIdx);
            }

            _preIdx = idx;
            return true;
        }
        protected virtual void IdxChange(HashSet<int> nearbyIdxs, List<int> loadIdxs, List<int> unloadIdxs) { }

        private int _rowCount = 16;
        private int _colCount = 16;
        private float _originX = 3901.4f;
        private float _originZ = 10408.96f;
        private float _cellWidth = 163.84f;
        private float _cellLength = 163.84f;

        private Vector3 _prePos = Vector3.zero;
        private int _preIdx = -1;
        private HashSet<int> _preVisibleIdxs = new HashSet<int>();
        private HashSet<int> _curVisibleIdxs = new HashSet<int>();
        private bool _firstEnter = true;
        private HashSet<int> _nearbyIdxs = new HashSet<int>();
        private List<int> _loadIdxs = new List<int>();
        private List<int> _unloadIdxs = new List<int>();
    }
}
