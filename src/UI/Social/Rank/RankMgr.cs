/*
 * Draws one ranking board. RankList asks RankMgr, through the paging widget, for pages of entries,
 * and rebuilds one RankListItem row per entry under a shared toggle group. It also shows the
 * player's own rank. Each row fills its texts from the cached social info of that role. When
 * another player's row is toggled on, it opens a RankMenu whose actions all target that entry's
 * id. RankList redraws on the UIRefresh event only while active. On destroy it clears the
 * manager's list and unregisters the event.
 */
using System.Collections.Generic;
using Lannono.Net;
using CS = Lannono.Proto.CS;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.Logic.Social;
using Lannono.View;
using Lannono.Base;
using Lannono.Logic.Login;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.UI.Base;
using Utils = Lannono.UI.Base.Utils;

namespace Lannono.UI.Social.Rank
{
    /// <summary>
    /// A plain row object rather than a component; Init must be given the instantiated RankItem
    /// prefab.
    /// </summary>
    class RankListItem
    {
        private UnityEngine.UI.Image _bg;
        private UnityEngine.UI.Image _rankImg;
        private UnityEngine.UI.Text _rankText;
        private UnityEngine.UI.Text _name;
        private UnityEngine.UI.Text _class;
        private UnityEngine.UI.Text _value;
        private UnityEngine.UI.Toggle _btn;

        private RankItem _info;
    
        public void Init(RankItem info,UnityEngine.GameObject go)
        {
            _bg = Utils.FindComponent<UnityEngine.UI.Image>(go.transform, "title/bg");
            _rankImg = Utils.FindComponent<UnityEngine.UI.Image>(go.transform, "title/bg/value");
            _rankText = Utils.FindComponent<UnityEngine.UI.Text>(go.transform, "title/Text_rank");
            _name = Utils.FindComponent<UnityEngine.UI.Text>(go.transform, "Text_name");
            _class = Utils.FindComponent<UnityEngine.UI.Text>(go.transform, "Text_class");
            _value = Utils.FindComponent<UnityEngine.UI.Text>(go.transform, "Text_value");
            _btn = go.transform.GetComponent<UnityEngine.UI.Toggle>();

            _info = info;
            SocialInfo invoker = SocialInfoHash.SocialInfo(_info.id);
            // When info.rank equals RANK_EXP, RANK_FIGHT or RANK_CAPTAINLV, the row gets the
            // matching medal background and image (01 to 03) and the rank text is hidden. Any
            // other value hides both images and prints the number instead.
            switch ((CS.RankType)info.rank)
            {
                case CS.RankType.RANK_EXP:
                    _bg.sprite = ResourceMgr.LoadSprite("Social/Rank/rankbg_01");
                    _rankImg.sprite = ResourceMgr.LoadSprite("Social/Rank/rank_01");
                    _rankText.gameObject.SetActive(false);
                    break;
                case CS.RankType.RANK_FIGHT:
                    _bg.sprite = ResourceMgr.LoadSprite("Social/Rank/rankbg_02");
                    _rankImg.sprite = ResourceMgr.LoadSprite("Social/Rank/rank_02");
                    _rankText.gameObject.SetActive(false);
                    break;
                case CS.RankType.RANK_CAPTAINLV:
                    _bg.sprite = ResourceMgr.LoadSprite("Social/Rank/rankbg_03");
                    _rankImg.sprite = ResourceMgr.LoadSprite("Social/Rank/rank_03");
                    _rankText.gameObject.SetActive(false);
                    break;
                default:
                    _bg.gameObject.SetActive(false);
                    _rankImg.gameObject.SetActive(false);
                    _rankText.text = info.rank.ToString();
                    break;
            }

            // If the role's social info is not cached, only the rank graphics are set. Name, class
            // and value keep their prefab defaults, and no click listener is attached.
            if (invoker == null)
                return;

            _name.text = invoker.name;

            // A career of 0 also returns before the value and the listener, so such rows show no
            // score and do not react to clicks.
            if (invoker.career == 0)
                return;

            _class.text = DataMgr.Wrapper.Language.GetStr(DataMgr.Wrapper.Career.GetUnit(invoker.career).name);

            _value.text = info.value.ToString();

            _btn.onValueChanged.AddListener(OnItemClicked);
        }

        private void OnItemClicked(bool isOn)
        {
            if (!isOn)
                return;
            // The player's own row opens no menu.
            if (_info.id != Helper.MainRole.Id)
            {
                UI.Common.MenuListWidget<RankMenu>.CreateMenuList<RankMenu>().SetMenu(_info);
            }
        }
    }

    class RankList : Widget<RankList>
    {
        private UnityEngine.UI.Text _title;
        /// <summary>
        /// Tab index plus one, cast to RankType for every request. Zero means Init has not run yet,
        /// and OnRefresh then does nothing.
        /// </summary>
        private int _index;
        private UnityEngine.UI.Text _myRank;
        private UnityEngine.Transform _content;
        private Common.PagingWidget _pageWidget;

        private List<RankItem> _rankItems;

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>()
            {
                5714,
                5002,
                5712,
            });
        }

        public override void Awake()
        {
            _rankItems = new List<RankItem>();
            _title = Utils.FindComponent<UnityEngine.UI.Text>(transform, "bg/title/Text_value");
            _content = Utils.FindComponent<UnityEngine.Transform>(transform, "bg/ScrollView/Content");
            _myRank = Utils.FindComponent<UnityEngine.UI.Text>(transform, "bg/bottom/Text_rank/Text_value");
            _pageWidget = Widget<Common.PagingWidget>.Create();
            Utils.SetParent(transform.Find("bg/pagingWidgetPoint"), _pageWidget.transform);

            // Event UIRefresh redraws only while this widget is active.
            EvtDispatcher.Register((int)Logic.EvtType.UIRefresh, OnUIRefresh);
        }

        private void OnUIRefresh(object obj)
        {
            if(IsActive)
                OnRefresh();
        }

        public void Init(int index)
        {
            // Example: the first tab (index 0) gives _index 1, so all requests use the RankType
            // whose value is 1.
            _index = index + 1;
            _title.text = DataMgr.Wrapper.Language.GetStr("ui_team_lv");
            // The paging widget keeps this callback to request a page whenever the page changes.
            // The own-rank request goes out at the same time. OnRefresh then draws whatever data
            // is already cached.
            _pageWidget.Init((int page) =>
            {
                return MainRole.RankMgr.GetRankFetReq((CS.RankType)_index, page);
            });

            MainRole.RankMgr.GetRankFetSelfReq((CS.RankType)_index);
           
            OnRefresh();
        }

        protected override void OnRefresh()
        {
            if (_index == 0)
                return;

            List<RankItem> items = _pageWidget.RefreshPage((int page) => 
            {
                return MainRole.RankMgr.GetRankItems((CS.RankType)_index, page);
            });

            // An empty result keeps the previously fetched rows, so a page without data does not
            // blank the list.
            if (items.Count > 0)
            {
                _rankItems.Clear();
                _rankItems.AddRange(items);
            }

            // Rows are rebuilt on every refresh, even when _rankItems did not change.
            GetItem();

            // A MyRank of 0 is treated as "not ranked" and shows the localized no-rank text
            // instead of a number.
            if (MainRole.RankMgr.MyRank == 0)
            {
                _myRank.text = DataMgr.Wrapper.Language.GetStr("ui_rank_noRank");
                return;
            }
            _myRank.text = MainRole.RankMgr.MyRank.ToString();
        }

        private void GetItem()
        {
            // All old rows are destroyed before one prefab is instantiated per entry. Each row's
            // Toggle joins the content's ToggleGroup, so selecting one row deselects the
            // previously selected one.
            Utils.DestroyChilds(_content);
            foreach (RankItem info in _rankItems)
            {
                var go = ResourceMgr.Instantiate("Prefabs/UI/Social/Rank/RankItem");
                RankListItem item = new RankListItem();

                Utils.SetParent(_content, go.transform);
                go.GetComponent<UnityEngine.UI.Toggle>().group = _content.GetComponent<UnityEngine.UI.ToggleGroup>();
                item.Init(info, go);
            }
        }

        /// <summary>
        /// Clearing the manager's list makes the next opening start without stale entries. Removing
        /// the UIRefresh handler stops it from running after destruction.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            MainRole.RankMgr.ClearList();
            _rankItems.Clear();
            EvtDispatcher.Remove((int)Logic.EvtType.UIRefresh, OnUIRefresh);
        }
    }

    /// <summary>
    /// Context menu for another player's ranking row. SetMenu must store the entry before ShowMenu,
    /// because every action reads _info.id.
    /// </summary>
    public class RankMenu : UI.Common.MenuListWidget<RankMenu>
    {
        private RankItem _info;

        public void SetMenu(RankItem info)
        {
            _info = info;
            ShowMenu();
        }

        /// <summary>
        /// Each button is labelled by a localization key and bound to one action below.
        /// </summary>
        protected override void AddButton()
        {
            Add("ui_menu_sendmessage", SendMessage);
            Add("ui_menu_charactor", ViewCharactor);
            Add("ui_menu_addfriend", AddFriend);
            Add("ui_menu_blacklist", AddBlack);
        }

        void SendMessage()
        {
            // As the other players' menus do: the role joins the recent contacts and the friend chat opens on it.
            MainRole.Friends.AddRecent(_info.id);
            Common.MainTopWidget.CreateTopAndWidget<Friend.FriendMainWidget>("ui_text_friend").Chat(_info.id);
        }

        void ViewCharactor()
        {
            Utils.ShowOtherRoleStatus(_info.id);
        }

        void AddFriend()
        {
            // Sends a friend request for the ranked role; the friend list itself is not changed
            // here.
            Helper.MainRole.Friends.AddFriendNtf(_info.id);
        }

        void AddBlack()
        {
            // Adds the ranked role to the friend manager's blacklist type.
            Helper.MainRole.Friends.AddAllTypesPlayers(CS.FriendType.FRIEND_BLACKLIST, _info.id);
        }
    }
}
