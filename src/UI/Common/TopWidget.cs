/*
 * Provides the header bar shown above full-screen widgets: a back button, a title and a strip of
 * currency items. BaseTopWidget builds GoldItem entries lazily for the types in _moneyTypes and
 * caches them in _moneyValues. On each refresh it rewrites their values through GetMoneyValue.
 * Each subclass picks its currency types, the messages it listens to, or how a value is computed.
 * The static CreateTopAndWidget helpers create the header from the shared prefab, push it, then
 * create the content widget beneath it.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.UI.Base;
using Lannono.UI.Login;
using UnityEngine.UI;
using Vector3 = UnityEngine.Vector3;
using Utils = Lannono.UI.Base.Utils;
using Object = UnityEngine.Object;
using Lannono.Logic.Culture;

namespace Lannono.UI.Common
{
    public class BaseTopWidget<T> : MajorWidget<T> where T : Widget<T>, new()
    {
        /// <summary>
        /// Message ids that GetRegisterMsg returns for currency and role-info updates.
        /// </summary>
        protected const int MsgChangeCurrency = 2022;
        protected const int MsgRefreshRoleInfo = 2634;

        /// <summary>
        /// 货币类型范围
        /// </summary>
        public virtual int[] _moneyTypes { get; set; } = new int[0];
        /// <summary>
        /// 绑定货币类型和值的表，用于更新
        /// </summary>
        public Dictionary<int, GoldItem> _moneyValues = new Dictionary<int, GoldItem>();

        /// <summary>
        /// Every header subclass loads this same prefab and differs from the others only in code.
        /// </summary>
        protected const string WidgetPath = "Common/TopWidget";

        private Button _btnBack;
        protected Text _txtTitle;

        /// <summary>
        /// 头容器
        /// </summary>
        public UnityEngine.Transform _tfContent;

        #region 属性

        private string _szTitle;

        /// <summary>
        /// 头标题
        /// </summary>
        public string Title
        {
            // Before Awake finds the label, the value is only stored, and Awake then overwrites it
            // with its default title.
            set
            {
                _szTitle = value;
                if (_txtTitle != null)
                {
                    _txtTitle.text = _szTitle;
                }
            }
        }

        #endregion

        /// <summary>
        /// 获取关注消息列表
        /// </summary>
        /// <param name="registerCmds"></param>
        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            // Subclasses that override this replace the list entirely, so they lose
            // MsgRefreshRoleInfo unless they add it again.
            registerCmds.AddRange(new List<int>()
       {
        MsgChangeCurrency,
        MsgRefreshRoleInfo
       });
        }

        /// <summary>
        /// 初始化监听
        /// </summary>
        public override void Awake()
        {
            base.Awake();

            _tfContent = transform.FindComponent<UnityEngine.Transform>("ScrollView/Content");
            _btnBack = transform.FindComponent<Button>("ButtonBack");
            _txtTitle = transform.FindComponent<Text>("Title");

            _btnBack.onClick.AddListener(OnClickBack);

            // Default title. CreateTopAndWidget and subclass Awake methods replace it afterwards.
            Title = Language.GetStr("ui_text_hero");
        }

        /// <summary>
        /// 每当显示时候刷新
        /// </summary>
        protected override void OnRefresh()
        {
            ShowMoneys();
        }

        /// <summary>
        /// 显示货币
        /// </summary>
        protected virtual void ShowMoneys()
        {
            // An existing item only gets a new value. A missing type gets a GoldItem from the
            // prefab, parented under _tfContent and cached, so each type is built once. An empty
            // _moneyTypes, the base default, shows nothing.
            for (int i = 0; i < _moneyTypes.Length; ++i)
            {
                int type = _moneyTypes[i];
                if (_moneyValues.ContainsKey(type))
                {
                    _moneyValues[type].Value = GetMoneyValue(type);
                    continue;
                }
                GoldItem gold = new GoldItem();
                gold.InitGameObject(ResourceMgr.Instantiate("Prefabs/UI/Common/GoldItem"));
                gold.Type = type;
                gold.Value = GetMoneyValue(type);
                Utils.SetParent(_tfContent, gold.transform);
                _moneyValues[type] = gold;
            }
        }

        public virtual int GetMoneyValue(int type)
        {
            return (int)Utils.GetCurrencyByType(type);
        }

        #region private 

        /// <summary>
        /// 点击事件
        /// </summary>
        protected virtual void OnClickBack()
        {
            PopLayout();
        }

        #endregion
    }

    /// <summary>
    /// 主菜单用的头
    /// </summary>
    public class MainTopWidget : BaseTopWidget<MainTopWidget>
    {
        /// <summary>
        /// 货币类型范围
        /// </summary>
        public override int[] _moneyTypes { get; set; } = new[]
        {
           (int)Proto.FM.ESubCurrencyType.eSCT_DIAMOND,
           (int)Proto.FM.ESubCurrencyType.eSCT_GOLD,
           (int)Proto.FM.ESubCurrencyType.eSCT_FRIENDSHIP,
           (int)Proto.FM.ESubCurrencyType.eSCT_WS
        };

        /// <summary>
        /// Creates the main header, sets its localized title and pushes it as a layout. Only then
        /// is the content widget of type T created from path and sunk. The content widget is
        /// returned, not the header.
        /// </summary>
        public static T CreateTopAndWidget<T>(string title = null, string path = "") where T : Widget<T>, new()
        {
            var top = Widget<MainTopWidget>.Create(WidgetPath);
            top.Title = Language.GetStr(title);
            top.PushLayout(false);
            var widget = Widget<T>.Create(path);
            widget.SinkWidget(false);
            return widget;
        }
    }

    /// <summary>
    /// 商铺的top
    /// </summary>
    public class ShopTopWidget : BaseTopWidget<ShopTopWidget>
    {
        public void ShowMoney()
        {
            // Every currency item is hidden first, then only those cached for the current
            // _moneyTypes are shown again, so items for types dropped from _moneyTypes stay
            // hidden. ShowMoneys then updates values and builds any new type.
            for (int i = 0; i < _tfContent.childCount; ++i)
            {
                var child = _tfContent.GetChild(i);
                child.gameObject.SetActive(false);
            }

            for (int i = 0; i < _moneyTypes.Length; ++i)
            {
                if (_moneyValues.ContainsKey(_moneyTypes[i]))
                {
                    _moneyValues[_moneyTypes[i]].SetActive(true);
                }
            }
            ShowMoneys();
        }
        public static T CreateTopAndWidget<T>(string title = null, string path = "") where T : Widget<T>, new()
        {
            var top = Widget<ShopTopWidget>.Create(WidgetPath);
            top.Title = Language.GetStr(title);
            top.PushLayout(false);
            var widget = Widget<T>.Create(path);
            widget.SinkWidget(false);
            return widget;
        }
    }

    /// <summary>
    /// 金币头
    /// </summary>
    public class GoldTopWidget : BaseTopWidget<GoldTopWidget>
    {
        private const int EvtSwapGoldAndAddSwap = (int)Logic.EvtType.FTFSwapItemGoldChange;

        /// <summary>
        /// Amount from the last swap event. It is subtracted from the displayed gold until the next
        /// event changes it.
        /// </summary>
        private int _upCount;
        /// <summary>
        /// 货币类型范围
        /// </summary>
        public override int[] _moneyTypes { get; set; } = new[]
        {
           (int)Proto.FM.ESubCurrencyType.eSCT_GOLD
        };

        public override void Awake()
        {
            base.Awake();
            _upCount = 0;
            EvtDispatcher.Register(EvtSwapGoldAndAddSwap, OnSwapGoldChange);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove(EvtSwapGoldAndAddSwap, OnSwapGoldChange);
        }

        /// <summary>
        /// The payload must be a boxed uint. For example, gold 1000 with a payload of 200 shows 800
        /// after the refresh.
        /// </summary>
        private void OnSwapGoldChange(object obj)
        {
            var val = (uint)obj;
            _upCount = (int)val;
            OnRefresh();
        }

        public static T CreateTopAndWidget<T>(string title = null, string path = "") where T : Widget<T>, new()
        {
            var top = Widget<GoldTopWidget>.Create(WidgetPath);
            top.Title = Language.GetStr(title);
            top.PushLayout(false);
            var widget = Widget<T>.Create(path);
            widget.SinkWidget(false);
            return widget;
        }

        /// <summary>
        /// Same flow as the base ShowMoneys, with _upCount subtracted from every value shown.
        /// </summary>
        protected override void ShowMoneys()
        {
            for (int i = 0; i < _moneyTypes.Length; ++i)
            {
                int type = _moneyTypes[i];
                if (_moneyValues.ContainsKey(type))
                {
                    _moneyValues[type].Value = GetMoneyValue(type) - _upCount;
                    continue;
                }
                GoldItem gold = new GoldItem();
                gold.InitGameObject(ResourceMgr.Instantiate("Prefabs/UI/Common/GoldItem"));
                gold.Type = type;
                gold.Value = GetMoneyValue(type) - _upCount;
                Utils.SetParent(_tfContent, gold.transform);
                _moneyValues[type] = gold;
            }
        }
    }

    /// <summary>
    /// 添加公会贡献度的头
    /// </summary>
    public class GoldAndGuildMoneyTopWidget : BaseTopWidget<GoldAndGuildMoneyTopWidget>
    {
        /// <summary>
        /// 999 is not a currency type from the proto enum. GetMoneyValue reads the role's current
        /// guild contribution for it instead.
        /// </summary>
        private const int SelfGuildContribution = 999;
        private const int MsgGuildContribution = 5003;
        private const int EvtUpdateMyContribution = (int)Logic.EvtType.GuildContributionChange;

        /// <summary>
        /// 货币类型范围
        /// </summary>
        public override int[] _moneyTypes { get; set; } = new[]
        {
            SelfGuildContribution,
           (int)Proto.FM.ESubCurrencyType.eSCT_WS
        };

        /// <summary>
        /// 获取关注消息列表
        /// </summary>
        /// <param name="registerCmds"></param>
        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            // Replaces the base list, so this header receives guild contribution messages instead
            // of role-info refreshes.
            registerCmds.AddRange(new List<int>()
       {
        MsgChangeCurrency,
        MsgGuildContribution
       });
        }


        public override void Start()
        {
            base.Start();
            // Registered in Start and removed in OnDestroy before the base teardown runs.
            EvtDispatcher.Register(EvtUpdateMyContribution, OnUpdateContribution);
        }

        public override void OnDestroy()
        {
            EvtDispatcher.Remove(EvtUpdateMyContribution, OnUpdateContribution);
            base.OnDestroy();
        }

        private void OnUpdateContribution(object param)
        {
            // Only a visible header refreshes. A hidden one shows the new value when it is next
            // refreshed.
            if (IsActive)
            {
                OnRefresh();
            }
        }

        public static T CreateTopAndWidget<T>(string title = null, string path = "") where T : Widget<T>, new()
        {
            var top = Widget<GoldAndGuildMoneyTopWidget>.Create(WidgetPath);
            top.Title = Language.GetStr(title);
            top.PushLayout(false);
            var widget = Widget<T>.Create(path);
            widget.SinkWidget(false);
            return widget;
        }

        public override int GetMoneyValue(int type)
        {
            if (type == SelfGuildContribution)
            {
                // Read from the main role's info rather than from the currency lookup.
                var value = global::Helper.MainRole.RoleAlways.RoleInfoAlways.cur_contribution;
                return (int)value;
            }
            return (int)Utils.GetCurrencyByType(type);
        }
    }

    /// <summary>
    /// 登陆的头
    /// </summary>
    public class LoginTopWidget : BaseTopWidget<LoginTopWidget>
    {
        /// <summary>
        /// No messages are registered, so currency and role-info updates never reach this header.
        /// </summary>
        protected override void GetRegisterMsg(List<int> registerCmds)
        {

        }

        public override void Awake()
        {
            base.Awake();
            Title = Language.GetStr("ui_text_choiceserver");
        }

        protected override void OnClickBack()
        {
            // Back destroys both this header and the server list widget instead of popping a
            // layout. OnDestroy then calls UIRoot.CloseJoystick(true).
            DestroyMyself();
            Widget<ServerListWidget>.GetWidget().DestroyMyself();
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            UIRoot.CloseJoystick(true);
        }
    }

    /// <summary>
    /// 查看其他角色信息的头UI
    /// </summary>
    public class OtherRoleTopWidget : BaseTopWidget<OtherRoleTopWidget>
    {
        public ulong RoleId { get; set; }

        public override void Awake()
        {
            base.Awake();


            // Restyles the title to size 30, left-aligned, using the font of the child text named
            // cutFont.
            var txt = _txtTitle.GetComponent<Text>();
            txt.fontSize = 30;
            txt.alignment = UnityEngine.TextAnchor.MiddleLeft;
            txt.font = _txtTitle.transform.FindComponent<Text>("cutFont").font;
        }

        protected override void OnRefresh()
        {
            // The base refresh draws no currency here because _moneyTypes stays empty. The title
            // becomes the name of the role found for RoleId, or empty when that role or its
            // RoleInfo is null.
            base.OnRefresh();
            var role = RoleHash.Get(RoleId, false);
            Title = role != null && role.RoleInfo != null ? role.RoleInfo.name : "";
        }
    }
}
