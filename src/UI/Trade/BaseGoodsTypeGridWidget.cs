/*
 * Base for a clickable grid cell that shows one goods category. Awake finds the name, count, icon
 * and quality children by path, and Start hooks the cell's Button to OnClick and draws once.
 * OnRefresh redraws; subclasses fill in ShowGoodsTypeInfo and OnClick.
 */
using UnityEngine.UI;
using Lannono.UI.Base;

namespace Lannono.UI.Trade
{
    public class BaseGoodsTypeGridWidget<T> : Widget<T> where T : Widget<T>, new()
    {
        protected Text _txtName;
        protected Text _txtNum;
        protected Image _imgIcon;
        protected Image _imgQuality;

        public int Id { get; set; }
        public int Count;

        public override void Awake()
        {
            _txtName = transform.FindComponent<Text>("txtName");
            _txtNum = transform.FindComponent<Text>("txtCap/Value");
            _imgIcon = transform.FindComponent<Image>("bgIcon/Icon");
            _imgQuality = transform.FindComponent<Image>("bgIcon/bgQuality");
        }

        public override void Start()
        {
            base.Start();
            transform.GetComponent<Button>().onClick.AddListener(OnClick);
            ShowGoodsTypeInfo();
        }

        protected virtual void ShowGoodsTypeInfo()
        {
        }

        protected virtual void OnClick()
        {
        }

        protected override void OnRefresh()
        {
            // A cell whose Id is 0 is skipped, so it keeps whatever it showed before.
            if (Id == 0) return;
            ShowGoodsTypeInfo();
        }
    }
}
