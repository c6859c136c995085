using System;
using System.Collections.Generic;
using Lannono.Base;
using UnityEngine;

namespace Lannono.UI.Base
{
    /// <summary>
    /// A scroll view whose cells are made by factories, one per position, and kept in position
    /// order under the content. There is no viewport culling here: every cell is built as soon as
    /// its factory is set. A factory may return null, which leaves that position empty.
    /// </summary>
    public class ScrollViewEX : MonoBehaviour
    {
        private RectTransform _content;
        private Action<GameObject> _destroyCell;

        private readonly List<Func<HotFixBase>> _factories = new List<Func<HotFixBase>>();
        private readonly List<HotFixBase> _cells = new List<HotFixBase>();

        /// <summary>
        /// With no viewport culling the cell counts of the view are not needed. f1 removes a
        /// cell's object (and the widgets on it) when the cell is replaced, removed or cleared.
        /// </summary>
        public void Init(RectTransform content, int cellCountX, int cellCountY, Action<GameObject> f1)
        {
            _content = content;
            _destroyCell = f1;
        }

        public void Add(Func<HotFixBase> factory)
        {
            _factories.Add(factory);
            _cells.Add(null);
            Build(_factories.Count - 1);
        }

        /// <summary>
        /// Sets the factory of a position, extending the list with empty positions as needed, and
        /// rebuilds that cell.
        /// </summary>
        public void InitCallBack(int pos, Func<HotFixBase> factory)
        {
            while (_factories.Count <= pos)
            {
                _factories.Add(null);
                _cells.Add(null);
            }
            Replace(pos, factory);
        }

        /// <summary>
        /// Inserts a position; the later cells move down one place.
        /// </summary>
        public void InsertCallBack(int pos, Func<HotFixBase> factory)
        {
            _factories.Insert(pos, factory);
            _cells.Insert(pos, null);
            Build(pos);
            Reorder(pos);
        }

        public void Replace(int pos, Func<HotFixBase> factory)
        {
            DestroyCell(pos);
            _factories[pos] = factory;
            Build(pos);
        }

        /// <summary>
        /// Removes a position; the later cells move up one place.
        /// </summary>
        public void Remove(int pos)
        {
            DestroyCell(pos);
            _factories.RemoveAt(pos);
            _cells.RemoveAt(pos);
            Reorder(pos);
        }

        /// <summary>
        /// Removes a position and adds the factory's cell at the end, so the count stays the same.
        /// </summary>
        public void Remove(int pos, Func<HotFixBase> factory)
        {
            Remove(pos);
            Add(factory);
        }

        public void Clear()
        {
            for (int i = 0; i < _cells.Count; i++)
            {
                DestroyCell(i);
            }
            _factories.Clear();
            _cells.Clear();
        }

        /// <summary>
        /// Rebuilds every cell from its factory.
        /// </summary>
        public void Refresh()
        {
            for (int i = 0; i < _cells.Count; i++)
            {
                DestroyCell(i);
                Build(i);
            }
        }

        private void Build(int pos)
        {
            Func<HotFixBase> factory = _factories[pos];
            HotFixBase cell = factory != null ? factory() : null;
            _cells[pos] = cell;
            if (cell != null)
            {
                Utils.SetParent(_content, cell.transform);
                Reorder(pos);
            }
        }

        /// <summary>
        /// Puts the cells from pos on at their position's place among the content's children.
        /// </summary>
        private void Reorder(int pos)
        {
            int index = 0;
            for (int i = 0; i < _cells.Count; i++)
            {
                if (_cells[i] == null)
                {
                    continue;
                }
                if (i >= pos)
                {
                    _cells[i].transform.SetSiblingIndex(index);
                }
                index++;
            }
        }

        private void DestroyCell(int pos)
        {
            HotFixBase cell = _cells[pos];
            _cells[pos] = null;
            if (cell != null && cell.gameObject != null)
            {
                _destroyCell(cell.gameObject);
            }
        }
    }
}
