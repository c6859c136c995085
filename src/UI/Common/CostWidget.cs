/*
 * Base for cost entries. Awake caches the number text, icon and background. Start wires clicks on
 * the number and the icon to OnClickItem, then draws the icon and the number. DataId, HaveNum and
 * NeedNum must be set before Start, since Init reads them once. Subclasses supply the number
 * format and the click action.
 */
using UnityEngine.UI;
using UnityEngine;
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using Lannono.Proto;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.CS;
using Lannono.Proto.FM;

namespace Lannono.UI.Common
{
    public class CostWidget<T> : Widget<T> where T : Widget<T>, new()
    {
        protected Text _num;
        protected Image _imgBg;
        protected Image _imgIcon;

        public int DataId;

        public long HaveNum { get; set; }
        public long NeedNum { get; set; }

        public override void Awake()
        {
            _num = Lannono.UI.Base.Utils.FindComponent<Text>(this.transform, "txtItem");
            _imgIcon = Lannono.UI.Base.Utils.FindComponent<Image>(this.transform, "imgIcon");
            _imgBg = Lannono.UI.Base.Utils.FindComponent<Image>(this.transform, "imgBg");
        }

        public override void Start()
        {
            base.Start();

            // Both the text and the icon act as buttons, and each passes its own object to
            // OnClickItem.
            Lannono.UI.Base.Utils.GetGoButton(_num.gameObject).onClick.AddListener(() =>
            {
                OnClickItem(_num.gameObject);
            });
            Lannono.UI.Base.Utils.GetGoButton(_imgIcon.gameObject).onClick.AddListener(() =>
            {
                OnClickItem(_imgIcon.gameObject);
            });

            Init();
        }

        protected void Init()
        {
            Sprite headIcon = Lannono.UI.Base.Utils.GetItemIconByDataId(DataId);
            // The icon is hidden when DataId has no icon.
            if (headIcon != null)
            {
                _imgIcon.sprite = headIcon;
                _imgIcon.gameObject.SetActive(true);
            }
            else
            {
                _imgIcon.gameObject.SetActive(false);
            }

            SetNumStr();
        }

        /// <summary>
        /// Stores the new amount and calls OnRefresh. The text changes only where a subclass
        /// redraws there, as MoneyCostWidget does.
        /// </summary>
        public void SetNeedNum(long needNum)
        {
            NeedNum = needNum;
            OnRefresh();
        }

        protected virtual void SetNumStr() { }

        protected virtual void OnClickItem(GameObject go) { }
    }
}
