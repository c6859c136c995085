/*
 * A quantity picker for one item. Id must be set before Start, which builds the item's grid, a
 * name in the item's color and an up-down counter, then moves the widget onto the top canvas. OK
 * passes Id and the chosen count to OnClickEvent and destroys the widget, while close and cancel
 * only destroy it. The two empty subclasses give the generic widget concrete types.
 */
using System;
using Lannono.Base;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.UI;
using Utils = Lannono.UI.Base.Utils;

namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// 物品数量选择组件
    /// </summary>
    public class SelectItemNumWidget<T> : Widget<T> where T : SelectItemNumWidget<T>, new()
    {
        public ulong Id { get; set; }
        private Text _caption;
        private Text _name;
        private Button _close;
        private Transform _rootItem;
        private Transform _rootUpDown;
        private MinMaxUpDownWidget _ud;
        private Button _cancel;
        private Button _ok;
        public Action<ulong, int> OnClickEvent { get; set; }

        public override void Awake()
        {
            _caption = Utils.FindComponent<Text>(transform, "caption");
            _rootItem = transform.Find("ItemPos");
            _rootUpDown = transform.Find("UpDownPos");
            _name = Utils.FindComponent<Text>(transform, "itemName");
            _close = Utils.FindComponent<Button>(transform, "bg/btClose");
            _cancel = Utils.FindComponent<Button>(transform, "btnCancel");
            _ok = Utils.FindComponent<Button>(transform, "btnOK");
        }

        public override void Start()
        {
            base.Start();
            _close.onClick.AddListener(() =>
            {
                DestroyMyself();
            });
            _cancel.onClick.AddListener(() =>
            {
                DestroyMyself();
            });
            _ok.onClick.AddListener(OnOkClick);
            ItemData itemData = Utils.GetItemData(Id);
            Utils.DestroyChilds(_rootItem);
            AloneBagGridWidget grid = Widget<AloneBagGridWidget>.Create("Culture/Item/BagGridWidget");
            grid.Id = Id;
            Utils.SetParent(_rootItem, grid.transform);
            // This is the counter's upper bound: a bag item's overlap count, 1 for an equip, and 0
            // if the id is in neither. For example, a stack of 7 starts the counter at 7 with a
            // range of 1 to 7.
            int maxCount = 0;
            if (Helper.MainRole.Items.Gets().ContainsKey(Id))
            {
                maxCount = Helper.MainRole.Items.Get(Id).ItemInfo.overlap_count;
            }
            else if (Helper.MainRole.Equips.Gets().ContainsKey(Id))
            {
                maxCount = 1;
            }

            string name = DataMgr.Wrapper.Language.GetStr(itemData.name);
            _name.text = Utils.GetItemNameWithColor(name, itemData.color);
            if (_ud == null)
            {
                _ud = Widget<MinMaxUpDownWidget>.Create("Common/UpDownWidget");
                _ud.MaxNum = maxCount;
                _ud.MinNum = 1;
                _ud.NowNum = maxCount;
                Utils.SetParent(_rootUpDown, _ud.transform);
            }

            // The widget is reparented to the top canvas, and its local position and scale are
            // reset so they are relative to that canvas.
            transform.SetParent(UIRoot.GetCanvas(CanvasLevel.Top));
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
        }

        private void OnOkClick()
        {
            // The counter is read when OK is clicked, so the count is whatever the player left it
            // at, starting from the maximum.
            OnClickEvent?.Invoke(Id, _ud.NowNum);
            DestroyMyself();
        }
    }

    public class SelectItemNumByIdWidget : SelectItemNumWidget<SelectItemNumByIdWidget> { }
    public class SelectItemNumByDataIdWidget : SelectItemNumWidget<SelectItemNumByDataIdWidget> { }
}
