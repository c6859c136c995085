/*
 * Grid cell for one refine gem: Init fills the icon and quality frame from the item table for the
 * gem's data id and shows its count as "n/1", in red when the count is 0. Turning the toggle on
 * passes the gem to OnGridClickEvent, while clicking the cell's button opens the gains panel for
 * that gem. Awake hides the quality frame and the toggle, so an empty cell shows neither until
 * Init runs.
 */
using Lannono.Base;
using Lannono.Proto.Com;
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Equip
{
    public class RefineGemGridWidget : Widget<RefineGemGridWidget>
    {
        public System.Action<DataIdCount> OnGridClickEvent { get; set; }
        
        private DataIdCount _gem = null;
        private Image _quality;
        private Toggle _toggle;
        
        public override void Awake()
        {
            _quality = Utils.FindComponent<Image>(transform, "quality");
            _quality.gameObject.SetActive(false);
            _toggle = Utils.FindComponent<Toggle>(transform, "toggle");
            _toggle.gameObject.SetActive(false);
        }

        public void Init(DataIdCount gem)
        {
            this._gem = gem;

            var itemInfo = DataMgr.Wrapper.ItemHash.GetUnit(_gem.data_id);
            Utils.FindComponent<Image>(transform, "icon").sprite = ResourceMgr.LoadSprite("Culture/Item/Icon/" + itemInfo.icon);
            _quality.gameObject.SetActive(true);
            // The quality sprite path is built from the item's color value, so each color needs a
            // matching sprite.
            _quality.sprite = ResourceMgr.LoadSprite("Culture/Item/UIcom_item_quality" + itemInfo.color);

            _toggle.gameObject.SetActive(true);
            string countStr = gem.count.ToString() + "/1";
            if (0 == gem.count)
            {
                countStr = "<color=red>" + countStr + "</color>";
            }
            Utils.FindComponent<Text>(transform, "count").text = countStr;

            //选中
            Utils.FindComponent<Toggle>(transform, "toggle").onValueChanged.AddListener((isOn) =>
            {
                // Only the on transition raises the event; turning the toggle off does nothing.
                if (isOn)
                {
                    OnGridClickEvent?.Invoke(_gem);
                }
            });

            transform.GetComponent<Button>().onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            // Opens the panel showing where this gem can be obtained, looked up by its data id.
            Culture.Item.GainsWidget gainsWidget = Widget<GainsWidget>.Create("Culture/Item/GainsPanel");
            gainsWidget.DataId = _gem.data_id;
            gainsWidget.SinkWidget(false);
        }
    }
}
