/*
 * Shows a timed popup for one bag entry, with the entry's grid cell, its name, a close button and
 * an OK button. The generic base finds the child controls and starts a countdown in Awake, then
 * wires the buttons and renders the entry in Start. When the countdown ends it calls the TimeUp
 * hook and closes the popup. ItemQuickWidget uses the item on OK, asking for a count when the
 * stack allows it. EquipQuickWidget wears the equipment, and it also does this on timeout when a
 * wear position exists.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic.Culture;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine.UI;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Culture.Item
{
    public class QuickWidget<T> : Lannono.UI.Base.Widget<T> where T : Lannono.UI.Base.Widget<T>, new()
    {
        //超时时间
        private const int MaxShowTime = 10;
        //道具名字
        protected Text _name;
        //关闭按钮
        protected Button _close;
        //ok按钮
        protected Button _ok;
        //道具位置
        protected UnityEngine.Transform _rootItem;
        //升降控件
        protected UnityEngine.Transform _rootUpDown;
        //计时器
        private Timer _timer;
        /// <summary>
        /// 点击道具
        /// </summary>
        public System.Action<ulong, int> OnClickEvent { get; set; }
        /// <summary>
        /// 快捷控件的Id
        /// </summary>
        public ulong Id { get; set; }
        //创建
        public override void Awake()
        {
            _name = Utils.FindComponent<Text>(transform, "GameObject/caption");
            _rootItem = transform.Find("GameObject/ItemPos");
            _close = Utils.FindComponent<Button>(transform, "GameObject/btClose");
            _ok = Utils.FindComponent<Button>(transform, "GameObject/btnOK");
            // The timer is created once here with a delay argument of MaxShowTime * 1000 = 10000;
            // when it fires, OnTimeUp runs.
            _timer = Helper.TimerHeap.CreateTimer(MaxShowTime * 1000, obj => OnTimeUp(), null, false);
        }
        //开始
        public override void Start()
        {
            base.Start();
            _close.onClick.AddListener(() => DestroyMyself());
            _ok.onClick.AddListener(OnClickOk);
            // Start renders the entry, so Id must be set between Create and Start. With Id 0,
            // ShowQuick returns early and leaves the prefab's text and empty cell as they are.
            ShowQuick();
        }
        //时间到
        private void OnTimeUp()
        {
            TimeUp();
            DestroyMyself();
        }
        //时间到虚方法
        protected virtual void TimeUp()
        {
        }
        protected virtual void ShowQuick()
        {
            if (Id == 0)
            {
                return;
            }
            ItemData data = Utils.GetItemData(Id);
            //物品信息
            Utils.DestroyChilds(_rootItem);
            QuickBagGridWidget grid = Widget<QuickBagGridWidget>.Create(
                "Culture/Item/BagGridWidget");
            grid.Id = Id;
            Utils.SetParent(_rootItem, grid.transform);
            //名称
            if (Helper.MainRole.Equips.Gets().ContainsKey(Id))
            {
                Logic.Culture.Equip e = Helper.MainRole.Equips.Get(Id);
                _name.text = e.GetName();
                return;
            }
            string name = Wrapper.Language.GetStr(data.name);
            _name.text = Utils.GetItemNameWithColor(name, data.color);
        }
        //释放
        public override void OnDestroy()
        {
            base.OnDestroy();
            // The null check covers a widget that is destroyed without Awake having created the
            // timer.
            if (_timer != null)
            {
                _timer.DeleteTag = true;
            }
        }
        /// <summary>
        /// 点击OK
        /// </summary>
        protected virtual void OnClickOk()
        {
        }
    }
    public class ItemQuickWidget : QuickWidget<ItemQuickWidget>
    {
        public override void Start()
        {
            base.Start();
            // This replaces the OK button's label with the localized use text, while
            // EquipQuickWidget sets its own wear text.
            Utils.FindComponent<Text>(_ok.transform, "Text").text = Wrapper.Language.GetStr("使用");
        }
        protected override void OnClickOk()
        {
            Logic.Culture.Item item = Helper.MainRole.Items.Get(Id, false);
            if (item != null)
            {
                int num = item.ItemInfo.overlap_count;
                // A batch-usable stack of more than one opens the count picker, whose chosen count
                // comes back through OnUseItem; otherwise one unit is used at once. If the item no
                // longer exists, the popup simply closes.
                if (item.GetData().can_batch_use && num > 1)
                {
                    SelectItemNumByDataIdWidget widget = Widget<SelectItemNumByDataIdWidget>.Create(
                        "Culture/Item/SelectItemNumWidget");
                    widget.Id = item.ItemInfo.id;
                    widget.OnClickEvent = OnUseItem;
                    widget.SinkWidget(false);
                }
                else
                {
                    OnUseItem(Id, 1);
                }
            }
            // The popup closes right away in every branch. OnUseItem reads only its arguments and
            // Helper, so the picker's callback still works after this widget is gone.
            DestroyMyself();
        }
        void OnUseItem(ulong id,int count)
        {
            Helper.MainRole.Items.ItemUseReq(id,count);
        }
    }
    public class EquipQuickWidget : QuickWidget<EquipQuickWidget>
    {
        public override void Start()
        {
            base.Start();
            Utils.FindComponent<Text>(_ok.transform, "Text").text = Wrapper.Language.GetStr("穿戴");
        }
        protected override void OnClickOk()
        {
            // A position of 0 sends no wear request, and the popup closes either way.
            int pos = Helper.MainRole.EquipBar.GetPowerUpWearPos(Id);
            if (pos != 0)
            {
                Helper.MainRole.EquipBar.WearEquipReq(Id, pos);
            }
            DestroyMyself();
        }
        bool CanPowerUp()
        {
            return Helper.MainRole.EquipBar.GetPowerUpWearPos(Id) != 0;
        }
        /// <summary>
        /// On timeout the equipment is worn automatically when a wear position exists, and
        /// OnClickOk then closes the popup; otherwise the popup just closes.
        /// </summary>
        protected override void TimeUp()
        {
            if (CanPowerUp())
            {
                OnClickOk();
                return;
            }
            DestroyMyself();
        }
    }
}
