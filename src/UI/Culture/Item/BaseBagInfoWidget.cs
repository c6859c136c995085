/*
 * Header bar above a bag page. The generic base finds the hint text, the sort button and its
 * label, and the job-limit toggle by child name in Awake, and each subclass's Start decides which
 * of them are shown. The role and warehouse bars show a sort button limited to one request per ten
 * seconds. The market and decompose bars show only a fixed hint. The compose bar exposes the
 * job-limit toggle through OnClickTog and IsLimitMyJob.
 */
using System;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine.UI;
using Logic = Lannono.Logic;
using Utils = Lannono.UI.Base.Utils;

namespace Lannono.UI.Culture.Item
{
    public class BaseBagInfoWidget <T> : Widget <T> where T : Widget <T>, new()
    {
        #region 变量定义

        protected Text _txtBagHint;
        protected Text _txtSort;
        protected Button _btnSort;
        protected Toggle _tog;

        #endregion


        #region 方法定义

        public override void Awake()
        {
            _txtBagHint = Utils.FindComponent<Text>(this.transform, "txtNum");
            _btnSort = Utils.FindComponent<Button>(this.transform, "btnSort");
            _txtSort = Utils.FindComponent<Text>(this.transform, "btnSort/Text");
            _tog = Utils.FindComponent<Toggle>(this.transform, "togJobLimit");
        }
        #endregion
    }

    public class RoleBagInfoWidget : BaseBagInfoWidget <RoleBagInfoWidget>
    {
        /// <summary>
        /// Static, so the ten-second cooldown is shared by every RoleBagInfoWidget instance,
        /// separately from WarehouseBagInfoWidget's own field.
        /// </summary>
        protected static DateTime _lastClickTime;

        private string _info;

        public Action OnClickSort { get; set; }

        public string Info
        {
            get
            {
                return _info;
            }
            set
            {
                _info = value;
                // Writes straight into the hint text found in Awake, so Info must be set after
                // Awake.
                _txtBagHint.text = _info;
            }
        }

        public override void Start()
        {
            base.Start();
            _txtSort.text = "整理背包";
            _tog.gameObject.SetActive(false);
            _btnSort.onClick.AddListener(OnSortClick);
        }

        private void OnSortClick()
        {
            // For example, a click at 0 s sends the sort request. A click at 4 s only shows the
            // wait prompt and does not reset the timer, and a click at 10 s sorts again. The field
            // starts at DateTime.MinValue, so the first click always passes.
            if (DateTime.Now - _lastClickTime >= TimeSpan.FromSeconds(10))
            {
                _lastClickTime = DateTime.Now;
                PromptBoxMgr.Open(Language.GetStr("ui_sortbag_ok"), 1);
                Helper.MainRole.Items.ReqSortBag();
            }
            else
            {
                PromptBoxMgr.Open(Language.GetStr("ui_sortbag_tips"), 1);
            }

            // Listeners are notified on every click, whether or not a sort was requested.
            OnClickSort?.Invoke();
        }
    }

    public class WarehouseBagInfoWidget : BaseBagInfoWidget <WarehouseBagInfoWidget>
    {
        protected static DateTime _lastClickTime;

        private string _info;

        public Action OnClickSort { get; set; }

        public string Info
        {
            get
            {
                return _info;
            }
            set
            {
                _info = value;
                _txtBagHint.text = _info;
            }
        }

        public override void Start()
        {
            base.Start();
            _txtSort.text = "整理仓库";
            _tog.gameObject.SetActive(false);
            _btnSort.onClick.AddListener(OnSortClick);
        }

        private void OnSortClick()
        {
            if (DateTime.Now - _lastClickTime >= TimeSpan.FromSeconds(10))
            {
                _lastClickTime = DateTime.Now;
                PromptBoxMgr.Open(Language.GetStr("ui_sortbag_ok"), 0);
                // The warehouse button also sends Items.ReqSortBag, and passes 0 as the prompt's
                // second argument where the role bar passes 1.
                Helper.MainRole.Items.ReqSortBag();
            }
            else
            {
                PromptBoxMgr.Open(Language.GetStr("ui_sortbag_tips"), 1);
            }
            OnClickSort?.Invoke();
        }
    }

    public class MarketBagInfoWidget : BaseBagInfoWidget <MarketBagInfoWidget>
    {
        public override void Start()
        {
            base.Start();
            _tog.gameObject.SetActive(false);
            _btnSort.gameObject.SetActive(false);
            _txtBagHint.text = Language.GetStr("ui_marketbag_tips");
        }
    }

    public class DeComposeBagInfoWidget : BaseBagInfoWidget <DeComposeBagInfoWidget>
    {
        public override void Start()
        {
            base.Start();
            _tog.gameObject.SetActive(false);
            _btnSort.gameObject.SetActive(false);
            _txtBagHint.text = Language.GetStr("ui_decompose_tips");
        }
    }

    public class ComposeBagInfoWidget : BaseBagInfoWidget <ComposeBagInfoWidget>
    {
        public Action <bool> OnClickTog { get; set; }

        public override void Start()
        {
            base.Start();
            _txtBagHint.text = string.Empty;
            _btnSort.gameObject.SetActive(false);
            // Set before the listener is attached, so this default does not fire OnClickTog.
            _tog.isOn = true;
            _tog.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnValueChanged(bool bOn)
        {
            OnClickTog?.Invoke(bOn);
        }

        public bool IsLimitMyJob()
        {
            // Reads the toggle's live state, which Start sets to true.
            return _tog.isOn;
        }
    }
}
