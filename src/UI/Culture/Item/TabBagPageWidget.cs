/*
 * Bag page variant for tabbed screens. SetPageTransform hides the page background and moves the
 * scroll view's top edge 60 units below its anchor.
 */
using UnityEngine;

namespace Lannono.UI.Culture.Item
{
    ////////////////////////////////////////////////////////
    public class TabBagPageWidget <T> : BaseBagPageWidget <T> where T : BaseBagPageWidget <T>, new()
    {
        protected override void SetPageTransform()
        {
            _bgPage.enabled = false;
            _tfScrollView.offsetMax = new Vector2(_tfScrollView.offsetMax.x, -60f);
        }
    }
}
