/*
 * Drives the main scene's top menu and its auto toggles. Awake wires the auto-fight and
 * auto-dungeon buttons, resets both to off and subscribes to the fight and playing events that can
 * flip them. Start builds the slide-out row of function buttons, and a click on any of them also
 * folds the row away. The lock button and every button added by AddTopButton share _showTopBtns
 * and _canClickLock, so one DOTween slide must finish before the row can be toggled again. While
 * either _inAutoFight or _autoPlay is true, a coroutine on CSHotFixMain keeps the AutoBattle
 * banner bouncing, and OnDestroy must stop it because it does not run on this widget.
 */
using DG.Tweening;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.Logic.Social;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Culture.Pet;
using Lannono.UI.Culture.Role;
using Lannono.UI.Culture.Skill;
using Lannono.UI.Fight;
using Lannono.UI.Option;
using Lannono.UI.Playing.Instance;
using Lannono.UI.Social.Friend;
using Lannono.UI.Social.Guild;
using Lannono.UI.Social.Mail;
using Lannono.UI.Social.Rank;
using Lannono.UI.Target;
using Lannono.UI.Trade;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace  Lannono.UI.Scene
{
    public class MenuWidget : Widget<MenuWidget>
    {
        /// <summary>
        /// Direction of the next lock-button toggle: true means the row is hidden and the next
        /// click slides it in. PlayTopBtnAni sets it to the opposite of what it just did.
        /// </summary>
        private bool _showTopBtns = true;
        /// <summary>
        /// Cleared when a slide starts and set again only by the tween's OnComplete callback, so
        /// clicks during the slide are ignored.
        /// </summary>
        private bool _canClickLock = true;
        /// <summary>
        /// Starts true, but Awake at once calls OnAutoClicked(false), and it calls
        /// OnAutoPlayClicked(false) for _autoPlay, so after Awake both auto flags are false.
        /// </summary>
        private bool _inAutoFight = true;
        private bool _autoPlay = false;
        /// <summary>
        /// Seconds the top row takes to slide in or out.
        /// </summary>
        private float _duration = 0.5f;
        private Transform _functionButtonUP;
        private Button _lockerBtn;
        private Transform _auto;
        private Transform _autoPlayBtn;
        private SkillBoard _skillBoard;
        private GameObject _autoBattle;
        private AutoFight _autoFight;
        /// <summary>
        /// Seconds between the start of one banner child's bounce and the next. Each bounce lasts
        /// twice this because it yoyos up and back.
        /// </summary>
        private float _autoAniTime = 0.2f;
        /// <summary>
        /// Started on CSHotFixMain.Instance rather than on this widget, so destroying this widget
        /// does not stop it; PlayAutoBattleAni and OnDestroy stop it by hand.
        /// </summary>
        private Coroutine _autoBattleCoroutine;

        public override void Awake()
        {
            _functionButtonUP = Utils.FindComponent<Transform>(this.transform, "TopBtnNodes/FunctionButton_UP");
            _lockerBtn = Utils.FindComponent<Button>(this.transform, "TopBtnNodes/btn_menu");
            
            // AutoFight must be initialised before the OnAutoClicked(false) call below, which
            // calls SetAutoFight on it.
            _autoFight = new AutoFight();
            _autoFight.Init();
            _skillBoard = Widget<SkillBoard>.GetWidget();
            _auto = Utils.FindComponent<Transform>(this.transform, "TopBtnNodes/auto");
            _autoPlayBtn= Utils.FindComponent<Transform>(this.transform, "TopBtnNodes/autoPlaying");
            // Looked up before the first OnAutoClicked and OnAutoPlayClicked calls because both
            // reach PlayAutoBattleAni, which toggles this object.
            _autoBattle = this.transform.Find("AutoBattle").gameObject;

            // Each press inverts the stored flag, so the button switches between auto and manual.
            Utils.FindComponent<Button>(_auto, "btn_auto").onClick.AddListener(() =>
            {
                OnAutoClicked(!_inAutoFight);
            });
            // Sets the manual icon, turns auto fight off and hides the banner, whatever the
            // field's starting value.
            OnAutoClicked(false);
            Utils.FindComponent<Button>(_autoPlayBtn, "btn_autoPlay").onClick.AddListener(() =>
            {
                OnAutoPlayClicked(!_autoPlay);
            });
            // This also dispatches PlayingAutoCallBack with false once at startup.
            OnAutoPlayClicked(false);
            // The auto-dungeon button stays hidden until event PlayingAutoOpen reports that auto dungeon is
            // open.
            _autoPlayBtn.gameObject.SetActive(false);

            // These four registrations are paired with Remove calls in OnDestroy that use the same
            // arguments. The FightDie registration passes MainRole.Id as an extra argument, and
            // its Remove must pass it too.
            EvtDispatcher.Register((int)Logic.EvtType.PlayerHandling, OnPlayerHandling);
            EvtDispatcher.Register((int)Logic.EvtType.AutoFight, OnAutoFight);
            EvtDispatcher.Register((int)Logic.EvtType.FightDie, OnMainRoleDie, MainRole.Id);
            EvtDispatcher.Register((int)Logic.EvtType.PlayingAutoOpen, OnPlayingAutoOpen);
        }

        /// <summary>
        /// 自动手动切换关联
        /// </summary>
        /// <param name="obj"></param>
        private void OnPlayerHandling(object obj)
        {
            // Manual input while auto fight is on switches back to manual. When already manual,
            // nothing is redone.
            if(_inAutoFight)
                OnAutoClicked(false);
        }

       

        private void OnMainRoleDie(object obj)
        {
            OnAutoClicked(false);
        }
        
        private void OnAutoFight(object obj)
        {
            // The payload must be a bool, or the unboxing cast throws.
            OnAutoClicked((bool)obj);
        }

        public override void Start()
        {
            base.Start();

            // Without the FunctionButton_UP node no top buttons are built. The lock button
            // listener below is still added.
            if (null != _functionButtonUP)
            {
                // The row starts hidden. The first lock click shows it because _showTopBtns starts
                // true.
                _functionButtonUP.gameObject.SetActive(false);

                // Each call instantiates one TopBtn prefab under the row, with the localised label
                // of the given key.
                AddTopButton(MenuButtonType.set, OnSetClick,"ui_text_setting");
                AddTopButton(MenuButtonType.friend, OnFriendClick,"ui_text_friend");
                AddTopButton(MenuButtonType.sale, OnExchangeClick,"ui_text_exchange");
                AddTopButton(MenuButtonType.simthing, OnEquipCultureClick,"ui_text_smithing");
                AddTopButton(MenuButtonType.rank, OnRankClick,"ui_text_rank");
                AddTopButton(MenuButtonType.guild, OnGuildClick,"ui_text_guild");
                AddTopButton(MenuButtonType.skill, OnSkillClick,"ui_tab_skill");
                AddTopButton(MenuButtonType.bag, OnBagClick,"ui_tab_bag");
                AddTopButton(MenuButtonType.mail, OnMailClick,"ui_text_mail");
                AddTopButton(MenuButtonType.mall, OnMallClick,"ui_gaintype_shop");

            }
            _lockerBtn.onClick.AddListener(OnClickLockBtn);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // _autoFight is torn down and set to null here, so no auto toggle may run after
            // OnDestroy.
            _autoFight.OnDestroy();
            _autoFight = null;

            EvtDispatcher.Remove((int)Logic.EvtType.PlayerHandling, OnPlayerHandling);
            EvtDispatcher.Remove((int)Logic.EvtType.AutoFight, OnAutoFight);
            EvtDispatcher.Remove((int)Logic.EvtType.FightDie, OnMainRoleDie, MainRole.Id);
            EvtDispatcher.Remove((int)Logic.EvtType.PlayingAutoOpen, OnPlayingAutoOpen);
            _skillBoard = null;
            // Stops the banner coroutine, which would otherwise keep running on CSHotFixMain and
            // touch _autoBattle after this widget is gone.
            if (_autoBattleCoroutine != null)
            {
                CSHotFixMain.Instance.StopCoroutine(_autoBattleCoroutine);
                _autoBattleCoroutine = null;
            }
        }
        /// <summary>
        /// 自动副本开启监听
        /// </summary>
        /// <param name="obj"></param>
        private void OnPlayingAutoOpen(object obj)
        {
            // The payload is a bool. True hides the auto-fight button and shows the auto-dungeon
            // button; false does the reverse, so only one of the two is visible.
            _auto.gameObject.SetActive(!(bool)obj);
            _autoPlayBtn.gameObject.SetActive((bool)obj);
        }
        public void OnAutoClicked(bool isOn)
        {
            _inAutoFight = isOn;
            // Uses the same two icons as the auto-dungeon button, loaded from Scene/Icon/:
            // widgetIcon_auto when on and widgetIcon_handle when off.
            string picName = _inAutoFight ? "widgetIcon_auto" : "widgetIcon_handle";

            var picPath = "Scene/Icon/" + picName;
            Utils.FindComponent<Image>(_auto, "btn_auto").sprite = ResourceMgr.LoadSprite(picPath);
            OnAuto(isOn);
        }

        public void OnAuto(bool isOn)
        {
            _autoFight.SetAutoFight(isOn);
            //自动副本没有开启，才处理此时自动动画的播放
            if (!_autoPlay)
            {
                PlayAutoBattleAni(_inAutoFight);
            }
        }

        public void OnAutoPlayClicked(bool isOn)
        {
            _autoPlay = isOn;
            string picName = _autoPlay ? "widgetIcon_auto" : "widgetIcon_handle";
            var picPath = "Scene/Icon/" + picName;
            Utils.FindComponent<Image>(_autoPlayBtn, "btn_autoPlay").sprite = ResourceMgr.LoadSprite(picPath);
            // Other systems learn the auto-dungeon state through event PlayingAutoCallBack.
            EvtDispatcher.Dispatch((int)Logic.EvtType.PlayingAutoCallBack, isOn);

            // Starts or stops the banner from the dungeon flag alone. The coroutine then keeps
            // looping while either flag is true.
            PlayAutoBattleAni(isOn);
        }


        /// <summary>
        /// 添加顶部按钮
        /// </summary>
        public bool AddTopButton(MenuButtonType btnType, MainTopBtn.TopBtnOnClick callBack,string szFuncName)
        {
            // Returns false, and creates no button, when the row node is missing or the prefab
            // fails to instantiate.
            bool bRet = false;

            if (null != _functionButtonUP)
            {
                MainTopBtn topBtn = new MainTopBtn();

                //生成新的Btns, 暂时先只有按钮
                GameObject newTopBtnObj = ResourceMgr.Instantiate("Prefabs/UI/Scene/TopBtn") as GameObject;
                if (null != newTopBtnObj)
                {
                    // The GameObject is named after the enum value, e.g. "friend" for
                    // MenuButtonType.friend.
                    newTopBtnObj.name = btnType.ToString();
                    Utils.SetParent(_functionButtonUP, newTopBtnObj.transform);
                    newTopBtnObj.SetActive(true);

                    // The click delegate is combined with OnClickLockBtn. Pressing a top button
                    // runs its own handler first and then folds the row away, unless a slide is
                    // still running.
                    topBtn.Init(btnType, Language.GetStr(szFuncName), newTopBtnObj, callBack + OnClickLockBtn);

                    bRet = true;
                }
            }

            return bRet;

        }

        /// <summary>
        /// 铸造
        /// </summary>
        private void OnEquipCultureClick()
        {
            var _topWiget = Widget<MainTopWidget>.Create("Common/TopWidget");
            _topWiget.Title = Language.GetStr("ui_text_smithing");
            _topWiget.PushLayout(false);

            var _leftTabWidget = Widget<SmithingTabWidget>.Create("Common/LeftTabWidget");
            _leftTabWidget.SinkWidget(false);
        }
        
        private void OnBagClick()
        {
            var _topWiget = Widget<MainTopWidget>.Create("Common/TopWidget");//道具栏

            _topWiget.PushLayout(false);
            var _leftTabWidget = Widget<RoleTabWidget>.Create("Common/LeftTabWidget");
            // The role tab widget is pointed at the main role before the first tab is chosen and
            // the widget is sunk.
            _leftTabWidget.RoleId = Helper.MainRole.RoleInfo.id;
            _leftTabWidget.SetTabIdx(TabIdx.First);
            _leftTabWidget.SinkWidget(false);
        }

        private void OnExchangeClick()
        {
            MainTopWidget.CreateTopAndWidget<MarketTabWidget>(Language.GetStr("ui_text_exchange"),"Common/LeftTabWidget");
        }
        
        /// <summary>
        /// 公会
        /// </summary>
        private void OnGuildClick()
        {
            var _topWiget = Widget<GuildWidget>.Create("Common/TopWidget");
            _topWiget.PushLayout(false);
        }
        /// <summary>
        /// 好友
        /// </summary>
        private void OnFriendClick()
        {
            MainTopWidget.CreateTopAndWidget<FriendMainWidget>("ui_text_friend", "");
        }

        private void OnPetClick()
        {
            MainTopWidget.CreateTopAndWidget<PetViewTabWidget>(Language.GetStr("宠物"), "Common/LeftTabWidget");
        }

        private void OnSkillClick()
        {
            MainTopWidget.CreateTopAndWidget<SkillMainTabWidget>(Language.GetStr("ui_tab_skill"), "Common/LeftTabWidget");
        }

        private void OnSetClick()
        {
            MainTopWidget.CreateTopAndWidget<OptionTabWidget>("ui_text_setting", "Common/LeftTabWidget");
        }
        /// <summary>
        /// 邮件
        /// </summary>
        private void OnMailClick()
        {
            // Requests the mail list from the server before opening the mail widget, then
            // refreshes the mail icon on ButtonWidget.
            MailMgr.Instance.MailGetReq();
            MainTopWidget.CreateTopAndWidget<MailWidget>("ui_text_mail", "");
            Widget<ButtonWidget>.GetWidget().SetMailIcon();
        }

        private void OnRankClick()
        {
            MainTopWidget.CreateTopAndWidget<RankTabWidget>("ui_text_rank", "Common/LeftTabWidget");
        }

        private void OnInstanceClick()
        {
            MainTopWidget.CreateTopAndWidget<InstanceMainWidget>("ui_text_adventure", "Common/LeftTabWidget");
            PlayTopBtnAni(false);
        }
        
        private void OnClickLockBtn()
        {
            // Ignores the click while a slide tween is running.
            if (!_canClickLock)
            {
                return;
            }

            _canClickLock = false;
            // Example: with the row hidden, _showTopBtns is true, so this call slides the row in
            // and sets _showTopBtns to false. The next click slides it out.
            PlayTopBtnAni(_showTopBtns);
        }

        private void OnMallClick()
        {
            // The shop id comes from the MiscHash entry mall_shop_id.
            ShopTopWidget.CreateTopAndWidget<ShopTabWidget>("ui_gaintype_cashshop", "").Init(MiscHash.GetUnit("mall_shop_id").value);
        }
        
        private void LockBtnComplete()
        {
            _canClickLock = true;
        }

        /// <summary>
        /// Runs when the slide-out finishes. It re-enables clicks, deactivates the row, and
        /// reactivates and refreshes the skill board that PlayTopBtnAni hid.
        /// </summary>
        private void LockBtnHid()
        {
            LockBtnComplete();
            _functionButtonUP.gameObject.SetActive(false);
            if (_skillBoard != null)
            {
                _skillBoard.gameObject.SetActive(true);
                _skillBoard.RefreshSkillBoard();
            }
        }

        public void PlayTopBtnAni(bool showAni)
        {
            if (showAni)
            {
                // The row is activated and the skill board hidden before the tween, so the row is
                // visible while it slides to x = 0. Hiding slides it to x = 300 and deactivates it
                // only in LockBtnHid.
                _functionButtonUP.gameObject.SetActive(true);
                if (_skillBoard != null)
                {
                    _skillBoard.gameObject.SetActive(false);
                }
                (_functionButtonUP as RectTransform).DOAnchorPosX(0, _duration).OnComplete(LockBtnComplete);
            }
            else
            {
                (_functionButtonUP as RectTransform).DOAnchorPosX(300, _duration).OnComplete(LockBtnHid);
            }
            // Records the opposite direction for the next lock click.
            _showTopBtns = !showAni;
        }
        /// <summary>
        /// 播放自动战斗文字飘动动画
        /// </summary>
        /// <param name="showAni"></param>
        public void PlayAutoBattleAni(bool showAni)
        {
            // The banner object is toggled directly. Any earlier coroutine is stopped first, so at
            // most one bounce loop runs.
            _autoBattle.SetActive(showAni);
            if (_autoBattleCoroutine != null)
            {
                CSHotFixMain.Instance.StopCoroutine(_autoBattleCoroutine);
                _autoBattleCoroutine = null;
            }
            if (showAni)
            {
                _autoBattleCoroutine = CSHotFixMain.Instance.StartCoroutine(SetAutoBattleAni());
            }
        }

        private IEnumerator SetAutoBattleAni()
        {
            int num = 0;
            // The loop ends on its own once both auto flags are false, even if nothing stops the
            // coroutine.
            while (_inAutoFight || _autoPlay)
            {
                // Child num moves to local y 10 and back (two linear yoyo loops, 0.4 s in all).
                // The next child starts 0.2 s later, so the bounces ripple across the banner's
                // children. _autoBattle needs at least one child.
                _autoBattle.transform.GetChild(num).DOLocalMoveY(10, _autoAniTime).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear);
                yield return new WaitForSeconds(_autoAniTime);
                num += 1;
                // Wraps the index: with 4 children the order is 0, 1, 2, 3, 0 and so on.
                if (num >= _autoBattle.transform.childCount)
                {
                    num = 0;
                }
            }
        }
    }
}
