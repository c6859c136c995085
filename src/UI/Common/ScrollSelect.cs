/*
 * Turns a vertical ScrollRect with a GridLayoutGroup into a picker: the cell whose slot lines up
 * with a fixed select point becomes selected. Init measures the view, the select point, the cell
 * size and the spacing. It then pads the content with empty temp cells before and after the real
 * cells the caller adds, so the first and last real cells can reach the select point. Each scroll
 * change maps the scrolled distance to a cell index, switches that cell's Toggle on and reports
 * the index to the caller. The protected virtual getters read the y axis and can be overridden for
 * other layouts.
 */
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;
using Component = UnityEngine.Component;
using Utils = Lannono.UI.Base.Utils;

namespace Lannono.UI.Common
{
    public class ScrollSelect
    {
        protected RectTransform _content;
        protected RectTransform _scrollView;
        protected RectTransform _selectPoint;
        protected Transform _curSelect;

        //组件可见区域长度
        private float _scrollViewLength;

        //中心选择点的位置
        private float _selectPos;

        //两个cell之间的间距
        private float _spacing;

        //cell的大小
        private float _cellSize;

        //用于滑动起始的临时cell的个数
        private int _beginCount;

        //选择cell改变的回调
        private System.Action<int> _onCellSelect;

        /// <summary>
        /// 初始化，子类重写的时候必须调用父类初始化
        /// </summary>
        /// <param name="content"></param>
        /// <param name="selectPoint"></param>
        /// <param name="initSelectCell"></param>
        /// <param name="onCellSelect"></param>
        public void Init(Transform content, Transform selectPoint, System.Action initSelectCell,
            System.Action<int> onCellSelect)
        {
            // The content's parent is taken as the scroll view, and it must carry the ScrollRect
            // hooked below.
            _content = content as RectTransform;
            _scrollView = _content.parent as RectTransform;
            _scrollViewLength = GetScrollViewLength();
            _selectPoint = selectPoint as RectTransform;
            // Anchoring the select point to the parent's top-left corner before reading it makes
            // GetSelectPos measure its distance down from the top edge.
            _selectPoint.anchorMin = new Vector2(0, 1);
            _selectPoint.anchorMax = new Vector2(0, 1);
            _selectPoint.pivot = Vector2.one * 0.5f;
            _selectPos = GetSelectPos();
            _spacing = GetCellSpacing();
            _cellSize = GetCellSize();
            _scrollView.GetComponent<ScrollRect>().onValueChanged.AddListener(OnScrollViewChanged);
            // Needs _selectPos, _cellSize and _spacing already set. For example, a select point
            // 150 down with cell 80 and spacing 20 gives 150 / 100 = 1 leading temp cell.
            _beginCount = GetBeginTempCellCount();
            _onCellSelect = onCellSelect;
            // Order matters: leading temp cells first, then the caller's real cells from
            // initSelectCell, then trailing temp cells. Sibling order therefore puts the real
            // cells between the pads.
            BeginAdd();
            initSelectCell.Invoke();
            EndAdd();
        }

        //先填前面的空位
        private void BeginAdd()
        {
            InitTempCell(_beginCount);
        }

        protected virtual int GetBeginTempCellCount()
        {
            return (int) (_selectPos/(_cellSize + _spacing));
        }

        //再填后面的空位
        private void EndAdd()
        {
            var endCount = GetEndTempCellCount();
            InitTempCell(endCount);
        }

        protected virtual int GetEndTempCellCount()
        {
            // With a 500 view, a select point at 150 and a pitch of 100, this gives (500 - 150) /
            // 100 = 3 trailing cells. The same count bounds the last selectable index in
            // OnScrollViewChanged.
            return (int) ((_scrollViewLength - _selectPos)/(_cellSize + _spacing));
        }

        /// <summary>
        /// 初始化个数临时cell
        /// </summary>
        /// <param name="count"></param>
        private void InitTempCell(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Temp cells are bare RectTransforms with no Toggle, so they take up layout space
                // but are never selected.
                var cell = new GameObject("tempCell");
                cell.AddComponent<RectTransform>();
                Utils.SetParent(_content, cell.transform);
            }
        }

        /// <summary>
        /// 获取cell的大小，默认取y轴
        /// </summary>
        /// <returns></returns>
        protected virtual float GetCellSize()
        {
            return _content.GetComponent<GridLayoutGroup>().cellSize.y;
        }

        /// <summary>
        /// cell之间的间距，默认y轴
        /// </summary>
        /// <returns></returns>
        protected virtual float GetCellSpacing()
        {
            return _content.GetComponent<GridLayoutGroup>().spacing.y;
        }

        /// <summary>
        /// 可见区域长度，垂直的话取高度
        /// </summary>
        /// <returns></returns>
        protected virtual float GetScrollViewLength()
        {
            return _scrollView.rect.height;
        }

        /// <summary>
        /// 获取选择点的位置，垂直的话取y坐标
        /// </summary>
        /// <returns></returns>
        protected virtual float GetSelectPos()
        {
            return -_selectPoint.anchoredPosition.y;
        }

        /// <summary>
        /// 获取gird长度，垂直取高度
        /// </summary>
        /// <returns></returns>
        protected virtual float GetContentLength()
        {
            return _content.rect.height;
        }

        /// <summary>
        /// 当scrollView改变的时候回调，里面会调用cell选择改变的回调
        /// </summary>
        /// <param name="pos"></param>
        protected virtual void OnScrollViewChanged(Vector2 pos)
        {
            //这个是选择当前选择cell的方法：content的滑动长度除以一个cell包含间距的长度等于当前选择的第几个cell（cell下标从0开始）
            var cellCount = (int) ((GetContentLength() - _scrollViewLength)*GetPercent(pos)/(_cellSize + _spacing));
            // The scrollable range is content length minus view length. For example, content 1000,
            // view 500 and normalized y 0.6 give a percent of 0.4, so 200 / 100 = index 2. Indices
            // past either end are clamped here.
            if (cellCount < 0) //当滑动到了最前面的时候
            {
                cellCount = 0;
            }
            else if (cellCount + GetEndTempCellCount() > _content.childCount) //当滑动到了最后面的时候
            {
                // The upper clamp keeps the index at no more than childCount minus the trailing
                // pad count.
                cellCount = _content.childCount - GetEndTempCellCount();
            }
            // OnCellSelect updates the Toggle only when the cell changes, while _onCellSelect is
            // called on every scroll event, even with the same index.
            OnCellSelect(cellCount);
            _onCellSelect(cellCount);
        }

        /// <summary>
        /// 选择cell
        /// </summary>
        /// <param name="cellCount"></param>
        private void OnCellSelect(int cellCount)
        {
            // The index counts real cells only, so the leading temp cell count is added to reach
            // the right child.
            var curSelect = _content.GetChild(cellCount + GetBeginTempCellCount()); //获得选择的Transform
            if (curSelect != _curSelect)
            {
                curSelect.GetComponent<Toggle>().isOn = true; //设置对应的toggle为选择状态
                _curSelect = curSelect;
            }
        }

        /// <summary>
        /// 获得滑动百分比，因为UI左下角是（0,0）右上角（1,1）
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        protected virtual float GetPercent(Vector2 pos)
        {
            // ScrollRect's vertical normalized position is 1 at the top and 0 at the bottom, so 1
            // - y is the fraction scrolled down. A negative y from overscroll is clamped to 0, so
            // the fraction never goes above 1.
            if (pos.y < 0)
            {
                pos.y = 0;
            }
            return 1f - pos.y;
        }

        /// <summary>
        /// 选择cell
        /// </summary>
        /// <param name="count"></param>
        public void SelectCell(int count)
        {
            // For example, count 3 with a pitch of 100 moves the content to y 300. OnCellSelect is
            // then called directly to mark that cell.
            var pos = count*(_cellSize + _spacing); //获得滑动位置
            SetContentPos(pos);
            OnCellSelect(count);
        }

        /// <summary>
        /// 设置滑动组件的滑动距离
        /// </summary>
        /// <param name="pos"></param>
        protected virtual void SetContentPos(float pos)
        {
            // Only y changes, so the content keeps its horizontal position.
            _content.anchoredPosition = new Vector2(_content.anchoredPosition.x, pos);
        }
    }
}
