/*
 * Click catcher: it moves itself behind its sibling widgets and reports its button clicks through
 * OnClickEvent.
 */
using Lannono.UI.Base;
using System;
using UnityEngine;

namespace Lannono.UI.Common
{
    public class CommMaskWidget : Widget<CommMaskWidget>
    {
        public override void Awake()
        {
            // The first sibling draws first, so the mask renders behind the other content.
            transform.SetAsFirstSibling();
            Utils.GetGoButton(this.gameObject).onClick.AddListener(() =>
            {
                OnMaskBtnClick(gameObject);
            });
        }

        public Action OnClickEvent { get; set; } = null;

        private void OnMaskBtnClick(GameObject go)
        {
            OnClickEvent?.Invoke();
        }
    }
}
