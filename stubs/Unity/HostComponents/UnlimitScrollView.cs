// Stand-in for the host program's UnlimitScrollView component (a long list built on a few row views).
using System;
using System.Collections.Generic;
using UnityEngine;

// Rows are added as initializers; each gets a row view made from the row prefab under content, up
// to the number of views given to Init. Rows past that wait for views freed by scrolling, which
// happens only when the host scrolls.
public class UnlimitScrollView : MonoBehaviour
{
    private RectTransform _content;
    private string _itemPath;
    private int _viewCount;
    private readonly List<Action<GameObject>> _items = new List<Action<GameObject>>();
    private readonly List<GameObject> _views = new List<GameObject>();

    public void Init(RectTransform content, string itemPath, int viewCount)
    {
        _content = content;
        _itemPath = itemPath;
        _viewCount = viewCount;
    }

    // Drops the rows and their views, to build the list again.
    public void ReNew()
    {
        _items.Clear();
        foreach (GameObject view in _views)
        {
            if (view != null)
            {
                Destroy(view);
            }
        }
        _views.Clear();
    }

    public void AddItem(Action<GameObject> init)
    {
        _items.Add(init);
        if (_views.Count < _viewCount)
        {
            GameObject view = Instantiate(Resources.Load<GameObject>(_itemPath), _content);
            _views.Add(view);
            init(view);
        }
    }
}
