/*
 * Popup that shows the item from a compose reply as a grid icon with the ui_compose UI effect. It
 * closes on a mask click only once more than _interval seconds have passed since it woke.
 */
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Culture.Item;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Base;
using Lannono.Proto.FM;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Culture.Equip
{
    public class ComposeShowWidget : Widget<ComposeShowWidget>
    {
        private Transform _icon;
        private const float _interval = 1;
        /// <summary>
        /// Time.time at Awake; clicks that arrive earlier than _interval seconds after it are
        /// ignored.
        /// </summary>
        private float _timer;
        private ulong _itemID;

        public override void Awake()
        {
             _timer = Time.time;
            Utils.FindComponent<Button>(transform, "mask").onClick.AddListener(delegate ()
            {
                if (Time.time - _timer > _interval)
                {
                    DestroyMyself();
                }
            });
            
            _icon = transform.Find("bg/icon");
        }

        public void Init(ulong itemID)
        {
            _itemID = itemID;
            var grid = Create<EquipBagGridWidget>("Culture/Item/BagGridWidget");
            grid.Id = itemID;
            Utils.SetParent(_icon, grid.transform);
            UiEffectData _uiEffectData = DataMgr.Wrapper.UiEffectHash.GetUnit("ui_compose", true);
            // The effect is attached to this popup's own gameObject, using the fx_path of the
            // ui_compose entry.
            Utils.ShowUIEffect(gameObject, _uiEffectData.fx_path, 0.01f);
        }
    }
}
