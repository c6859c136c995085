/*
 * Shared base for buy dialogs: Awake binds the title, name, cost and icon elements and both
 * buttons, and replaces the contents of the number slot with a new MaxUpDownWidget whose minimum
 * is 1. Subclasses fill in prices and limits and override the virtual hooks for title, count
 * changes, accept and exit. The generic parameter lets Widget<T> address the concrete panel type.
 */
using UnityEngine;
using UnityEngine.UI;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using Lannono.Proto.FM;
using Lannono.UI.Culture.Item;
using Lannono.Proto.Com;
using Lannono.Base;
using Lannono.UI.Common;
using Lannono.Logic.Culture;
using Lannono.Proto.CS;
using Utils = Lannono.UI.Base.Utils;
using static Lannono.UI.Trade.BuyItemPanel;

namespace Lannono.UI.Trade
{
    public class BuyItem<T> : Widget<T> where T : BuyItem<T>, new()
    {

        protected Button _btnExit;

        protected Button _btnAccept;

        protected Text _name;

        protected Text _cost;

        protected Text _title;

        protected Image _moneyIcon;

        protected Transform _icon;

        protected int _shopId;

        protected int _price;

        protected Transform _tfUpDownNum;

        protected MaxUpDownWidget _udNum;

        public override void Awake()
        {
            _btnExit = Utils.FindComponent<Button>(transform, "bg/bg_buy/Btn_exit");
            _btnAccept = Utils.FindComponent<Button>(transform, "bg/bg_buy/Btn_accept");
            _name = Utils.FindComponent<Text>(transform, "bg/bg_buy/Text_name");
            _cost = Utils.FindComponent<Text>(transform, "bg/bg_buy/bg_tips/bg_cost/Text_cost");
            _title = Utils.FindComponent<Text>(transform, "bg/bg_buy/title");
            // GetTitle is virtual and called here during Awake, so an override cannot rely on
            // fields a subclass sets later in Init.
            _title.text = GetTitle();
            _icon = Utils.FindComponent<Transform>(transform, "bg/bg_buy/icon");
            _moneyIcon = Utils.FindComponent<Image>(transform, "bg/bg_buy/bg_tips/bg_cost/icon");
            _tfUpDownNum = transform.Find("bg/bg_buy/bg_number");
            // Clears whatever sits in the number slot before the new up-down widget is parented
            // there, leaving one control.
            Utils.DestroyChilds(_tfUpDownNum);
            _udNum = Widget<MaxUpDownWidget>.Create("Trade/UpDownWidget");
            // Count changes from the control go to the virtual hook, which subclasses use to
            // recompute the cost.
            _udNum.OnValueChanged = OnNumUpDownValueChanged;
            _udNum.MinNum = 1;
            Utils.SetParent(_tfUpDownNum, _udNum.transform);
            _btnExit.onClick.AddListener(OnExitClicked);
            _btnAccept.onClick.AddListener(OnAcceptClicked);
        }

        protected virtual string GetTitle()
        {
            return Language.GetStr("ui_buy_panle_title");
        }

        protected virtual void OnNumUpDownValueChanged(int value)
        {

        }

        protected virtual void OnExitClicked()
        {
            DestroyMyself();
        }

        protected virtual void OnAcceptClicked()
        {

        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            _udNum = null;
        }
    }
}
