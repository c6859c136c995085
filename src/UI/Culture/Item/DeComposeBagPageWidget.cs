/*
 * Base page for the decomposition tabs. Subclasses supply item ids, and each id becomes a
 * SmithingBagGridWidget cell that gets a selection marker while the decompose panel is open. The
 * page creates one info widget lazily, keeps the panel's Id in step with the page's selection, and
 * clears the selection whenever the decompose type changes.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.UI.Base;
using Lannono.UI.Culture.Equip;
using UnityEngine;

namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// 分解背包分页窗口部件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class DeComposeBagPageWidget<T> : TabBagPageWidget<T> where T : TabBagPageWidget<T>, new()
    {
        //筹备信息部件
        private DeComposeBagInfoWidget _pageInfo = null;

        /// <summary>
        /// 开始
        /// </summary>
        public override void Start()
        {
            // The handler is registered here and removed in OnDestroy, so the page reacts to type
            // changes only while it is alive.
            base.Start();

            //注册修改分解类型事件
            EvtDispatcher.Register(EvtID.BAG_CHANGE_DECOMPOSETYPE, OnChangeDeComposeType);
        }
        /// <summary>
        /// 销毁时调用,不如Start()对应,不能保证一定会被执行
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            //移除修改分解类型事件
            EvtDispatcher.Remove(EvtID.BAG_CHANGE_DECOMPOSETYPE, OnChangeDeComposeType);
        }

        /// <summary>
        /// 获得滚动视野扩展信息
        /// </summary>
        /// <returns></returns>
        protected override ScrollInfo GetScrollViewExInfo()
        {
            return new ScrollInfo
            {
                row = 5,    //假设有5行
                col = 5,    //假设有5列
                hei = 94     //假设每个部件高94
            };
        }

        /// <summary>
        /// 设置页面信息
        /// </summary>
        protected override void SetPageInfo()
        {
            //创建背包信息部件
            if (null == _pageInfo)
            {
                // The info widget is created on the first call and reused after that.
                _pageInfo = Widget<DeComposeBagInfoWidget>.Create("Culture/Item/BagInfoWidget");
                Utils.SetParent(_tfPageInfo, _pageInfo.transform);
            }
        }

        //修改分解类型
        private void OnChangeDeComposeType(object param)
        {
            //清掉物品的选择
            SelectId = 0;
        }

        /// <summary>
        /// 创建网格部件
        /// </summary>
        /// <param name="id">物品id</param>
        /// <returns></returns>
        protected override HotFixBase CreateGridWidget(ulong id)
        {
            // Cells are always smithing cells, whichever tab subclass builds them.
            var sb = Widget<SmithingBagGridWidget>.Create(BagGridPath);

            //判断part
            var deComposePanelWidget = Widget<DeComposePanelWidget>.GetWidget();
            if (deComposePanelWidget != null && deComposePanelWidget.gameObject.activeSelf)
            {
                // A zero id gets no selection marker.
                if(id != 0)
                    sb.AddDecomposeChoose(id);
            }
            
            return sb;
        }

        /// <summary>
        /// 选中物品后
        /// </summary>
        protected override void OnSelectId()
        {
            // The panel is looked up again on each selection, so a closed or missing panel is
            // skipped.
            var deComposePanelWidget = Widget<DeComposePanelWidget>.GetWidget();
            if (deComposePanelWidget != null && deComposePanelWidget.gameObject.activeSelf)
            {
                // The panel's Id is written only when it differs and only while the panel is open;
                // otherwise the selection stays on the page alone.
                if ( deComposePanelWidget.Id != SelectId )
                    deComposePanelWidget.Id = SelectId;
            }
        }
    }
}
