/*
 * A popup listing the rewards of one welfare entry. Awake caches the close button, the public _bg
 * panel (which callers move into place), and the content root. Start wires the close button to
 * destroy the widget. AddBoxItem adds one treasure-box item grid per prize, copying the entry's
 * bind flag onto each grid.
 */
using DG.Tweening;
using Lannono.DataMgr;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Culture.Item;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Lannono.Proto.FM;

namespace Lannono.UI.Welfare
{
    public class TreasureBoxTipWidget : Widget<TreasureBoxTipWidget>
    {
        private Button _closeBtn;
        /// <summary>
        /// Public so the opener can position the panel after Create.
        /// </summary>
        public Transform _bg;
        private Transform _content;

        public override void Awake()
        {
            _closeBtn = Utils.FindComponent<Button>(transform, "Close");
            _bg = transform.Find("bg");
            _content = _bg.Find("scroll/content");
        }

        public override void Start()
        {
            base.Start();

            _closeBtn.onClick.AddListener(OnDestroySelf);
        }

        public void AddBoxItem(WelfareData welfareData)
        {
            // Appends to whatever is already in content; nothing is cleared first.
            for (int i = 0; i < welfareData.prizes.Count; ++i)
            {
                AwardItemGrid item = AwardItemGrid.CreateAwardItemGrid(welfareData.prizes[i], "Culture/Item/TreasureBoxGridWidget");
                item.IsBind = welfareData.is_bind;
                Utils.SetParent(_content.transform, item.transform);
            }
        }

        private void OnDestroySelf()
        {
            DestroyMyself();
        }
    }
}
