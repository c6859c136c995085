/*
 * Equipment cell that can carry an optional check box and marks worn items with a tag. A click
 * only reports the Id to OnClickGrid and opens no tips.
 */
using System;
using Lannono.Base;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// 耐久背包网格窗口部件
    /// 交互方式为：显示Tips后，必须单击其它页才能返回
    /// </summary>
    public class DurableBagGridWidget : BaseEquipBagGridWidget<DurableBagGridWidget>, IGrid
    {
        //是否使用CheckBox
        public bool IsCheckBox { get; set; }
        //是否选中
        public bool IsSelect { get; set; }
        //CheckEvent响应
        public Action<bool> OnCheckClickEvent { get; set; }

        /// <summary>
        /// 开始
        /// </summary>
        public override void Start()
        {
            base.Start();

            // IsCheckBox and IsSelect are read only here, so they must be set before Start runs.
            if (IsCheckBox)
            {
                _check.onValueChanged.AddListener(OnCheckChanged);
                if (!_check.gameObject.activeSelf)
                    _check.gameObject.SetActive(true);
                // The listener is already attached, so this assignment raises onValueChanged and
                // therefore OnCheckClickEvent.
                if (IsSelect != _check.isOn)
                    _check.isOn = IsSelect;
            }
        }

        /// <summary>
        /// 设置标签
        /// </summary>
        protected override void SetTag()
        {
            //已穿戴
            if (IsWeared())
            {
                // The tag text comes from the language table; a worn cell shows the tag, and other
                // cells hide it.
                _txTag.text = DataMgr.Wrapper.Language.GetStr("ui_bagitem_hasequiped");
                if (!_bgTag.gameObject.activeSelf)
                    _bgTag.gameObject.SetActive(true);
            }
            else if (_bgTag.gameObject.activeSelf)
            {
                _bgTag.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 左侧单击
        /// </summary>
        protected override void OnClick()
        {
            OnClickGrid?.Invoke(Id);
        }

        //Check发生变化事件
        private void OnCheckChanged(bool bOn)
        {
            // Passes the toggle's current state, which matches bOn.
            OnCheckClickEvent?.Invoke(_check.isOn);
        }
    }
}
