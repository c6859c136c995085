/*
 * Lists a role's currency tokens with their amounts and, for the main role, a button that opens
 * the matching shop. RoleTokenWidget fixes the token types in Awake and rebuilds the list on
 * Start. It creates one grid prefab per type and hands it to a RoleTokenGridWidget, which binds
 * the prefab's children, fills in name, amount and icon, and wires the button.
 */
using Lannono.Base;
using Lannono.Proto.CS;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using Lannono.UI.Common;
using System.Collections.Generic;
using Lannono.Logic.Culture;
using Lannono.Proto.FM;
using Lannono.Proto.Com;

namespace Lannono.UI.Culture.Role
{
    /// <summary>
    /// This is a plain object, not a component; the only reference kept after Init is the use
    /// button's click listener, which is added only for the main role.
    /// </summary>
    public class RoleTokenGridWidget
    {
        private Image _icon;
        private Text _txtName;
        private Text _txtValue;
        private Button _btnUse;

        private ulong _roleId;
        private int _id;

        public void Init(GameObject go, ulong roleId, int id)
        {
            _id = id;
            _roleId = roleId;

            _icon = Utils.FindComponent<Image>(go.transform, "imgIcon");
            _txtName = Utils.FindComponent<Text>(go.transform, "txtName");
            _txtValue = Utils.FindComponent<Text>(go.transform, "txtValue");
            _btnUse = Utils.FindComponent<Button>(go.transform, "btnUse");

            // Other roles' tokens are view-only, so their use button is hidden and gets no
            // listener.
            if (_roleId != Helper.MainRole.Id)
                _btnUse.gameObject.SetActive(false);
            else
                _btnUse.onClick.AddListener(OnUseMoney);

            _txtName.text = Utils.GetCurrencyName(_id);
            _txtValue.text = GetMoneyVal((MoneyType)_id).ToString();
            _icon.sprite = Utils.GetItemIconByDataId(_id);
        }

        private void ShowShop(string topName, int shopId, int moneyType)
        {
            MainTopWidget mainTopWidget = Widget<MainTopWidget>.Create("Common/TopWidget");
            mainTopWidget.Title = Language.GetStr(topName);
            // The top widget gets a single money type, which is the token's own id.
            mainTopWidget._moneyTypes = new int[] { moneyType };
            mainTopWidget.PushLayout(false);
            Trade.ShopTabWidget shopTabWidget = Widget<Trade.ShopTabWidget>.Create("Common/LeftTabWidget");
            shopTabWidget.Init(shopId);
            shopTabWidget.SinkWidget(false);
        }

        private void OnUseMoney()
        {
            // Arena and Crystal both open the shop named by the mall_shop_id setting under the
            // same tab title. Ice opens the mall_ice_shop_id shop, and any other id does nothing.
            if (_id == (int)MoneyType.Arena)
                ShowShop(Language.GetStr("ui_shop_matchshop_tab"), MiscHash.GetUnit("mall_shop_id", true).value, _id);
            else if (_id == (int)MoneyType.Ice)
                ShowShop(Language.GetStr("ui_shop_iceshop_tab"), MiscHash.GetUnit("mall_ice_shop_id", true).value, _id);
            else if (_id == (int)MoneyType.Crystal)
                ShowShop(Language.GetStr("ui_shop_matchshop_tab"), MiscHash.GetUnit("mall_shop_id", true).value, _id);
        }

        private long GetMoneyVal(MoneyType type)
        {
            // Reads the amount from the role's money_infos list; a type with no entry counts as 0.
            MoneyInfo info = RoleHash.Get(_roleId, false).RoleInfo.money_infos.Find(X => X.m_type == (int)type);
            return info == null ? 0 : info.m_val;
        }
    }

    public class RoleTokenWidget : Widget<RoleTokenWidget>
    {
        public ulong RoleId { get; set; }

        private Transform _rootContent;
        private Transform _rootLine;

        private List<MoneyType> _tokens = new List<MoneyType>();

        public override void Awake()
        {
            _rootContent = transform.Find("ScrollView/Viewport/Content");
            _rootLine = transform.Find("ScrollView/Viewport/TitleAndLine");

            _rootLine.gameObject.SetActive(false);

            _tokens.Add(MoneyType.Arena);
            _tokens.Add(MoneyType.Ice);
            _tokens.Add(MoneyType.Crystal);
        }

        public override void Start()
        {
            base.Start();
            // RoleId must be set before Start, because ShowAttrs passes it to every row at this
            // point.
            ShowAttrs();
        }

        private void ShowAttrs()
        {
            // Old rows are destroyed first so that a rebuild does not duplicate them.
            Utils.DestroyChilds(_rootContent);

            foreach (MoneyType type in _tokens)
            {
                GameObject go = ResourceMgr.Instantiate("Prefabs/UI/Culture/Role/RoleTokenGridWidget");

                RoleTokenGridWidget grid = new RoleTokenGridWidget();
                grid.Init(go, RoleId, (int)type);

                Utils.SetParent(_rootContent, go.transform);
            }
        }

        private void ShowPlayingExp()
        {

        }
    }
}
