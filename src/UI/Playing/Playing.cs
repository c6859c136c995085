/*
 * Scene-level controller for timed play modes. Start subscribes to the lifecycle events, and
 * Update ticks the AutoPlaying helper each frame. On load start it fetches the current mode,
 * builds its widgets and starts auto play. On finish it shows rewards and starts a
 * PlayingCountDown whose length depends on the category. _curPlaying is set by the begin, ready
 * and team-ready handlers and read by the finish handler, so one of those must have run first.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Playing.Instance;
using Lannono.UI.Scene;
using Lannono.UI.Trade;
using System;
using UnityEngine;

namespace Lannono.UI.Playing
{
    public class Playing : CustomUI
    {
        /// <summary>
        /// Current mode's data, refreshed from the main role on begin, ready and team ready.
        /// </summary>
        private PlayingData _curPlaying;
        /// <summary>
        /// Seconds the post-match countdown runs; 0 for the categories that leave at once.
        /// </summary>
        private float _exitTime;
        private DateTime _date;
        private AutoPlaying _autoCopy;
        private PlayingCountDown _countDown;

        public override void Start()
        {
            // The helper is kept across repeated Start calls.
            if (_autoCopy == null)
            {
                _autoCopy = new AutoPlaying();
            }
            EvtDispatcher.Register(EventDefine.ePlayingStartLoadTime, OnPlayingBegin);
            EvtDispatcher.Register(EventDefine.ePlayingReady, OnPlayingReady);
            EvtDispatcher.Register(EventDefine.ePlayingFinish, OnPlayingFinish);
            EvtDispatcher.Register(EventDefine.ePlayingEnterGhostCity, OnPlayingEnterGhostCity);
            EvtDispatcher.Register(EventDefine.ePlayingTeamReady, OnPlayingTeamReady);
            EvtDispatcher.Register(EventDefine.ePlayingLeave, OnPlayingLeave);
            EvtDispatcher.Register(EventDefine.ePlayingTeamReadyError, OnPlayingTeamReadyError);
            EvtDispatcher.Register(EventDefine.ePlayingError, CancelExecuting);
            _exitTime = 0;
        }

        public override void Update()
        {
            if (_autoCopy != null)
            {
                _autoCopy.UpDate();
            }
        }

        public override void OnDestroy()
        {
            _autoCopy.OnDestroy();
            EvtDispatcher.Remove(EventDefine.ePlayingStartLoadTime, OnPlayingBegin);
            EvtDispatcher.Remove(EventDefine.ePlayingReady, OnPlayingReady);
            EvtDispatcher.Remove(EventDefine.ePlayingEnterGhostCity, OnPlayingEnterGhostCity);
            EvtDispatcher.Remove(EventDefine.ePlayingTeamReady, OnPlayingTeamReady);
            EvtDispatcher.Remove(EventDefine.ePlayingFinish, OnPlayingFinish);
            EvtDispatcher.Remove(EventDefine.ePlayingLeave, OnPlayingLeave);
            EvtDispatcher.Remove(EventDefine.ePlayingTeamReadyError, OnPlayingTeamReadyError);
            EvtDispatcher.Remove(EventDefine.ePlayingError, CancelExecuting);
            if (_countDown != null)
            {
                _countDown.OnDestroy();
            }
        }

        private void OnPlayingLeave(object obj)
        {
            // Leaving updates the left tab and stops a running close countdown.
            WidgetMgr.GetPanelControl<LeftTabWidget>().OnPlayingLeave();
            if (_countDown != null)
            {
                _countDown.OnDestroy();
            }
        }

        protected virtual void OnPlayingBegin(object obj)
        {
            WidgetMgr.GetPanelControl<LeftTabWidget>().OnPlaying();
            _curPlaying = Helper.MainRole.Playing.GetPlayingData();
            // Widgets are only built while the role is in a mode and its data was found.
            if (Helper.MainRole.Playing.InPlaying && _curPlaying != null)
            {
                CreatePlayingWidget();
                _autoCopy.Init(_curPlaying);
            }
        }

        protected void OnPlayingTeamReady(object obj)
        {
            _curPlaying = Helper.MainRole.Playing.GetPlayingData();
            // Requests this mode's count before the team-ready panel opens, and the panel's
            // deadline is set to now.
            Helper.MainRole.Playing.PlayingCountGetReq(_curPlaying.id);
            TeamReadyWidget team = Widget<TeamReadyWidget>.Create("Playing/TeamReadyWidget");
            team.OverTime = DateTime.Now;
            team.Init(_curPlaying);
            team.PushLayout();
        }

        private void OnPlayingTeamReadyError(object obj)
        {
            MessageBox.Open((string)obj, null);
        }

        protected virtual void OnPlayingReady(object obj)/*准备阶段*/
        {
            _curPlaying = Helper.MainRole.Playing.GetPlayingData();
            // Only the Danluandou category shows a join-count panel during the ready phase.
            if (_curPlaying.category == (int)PlayingCategory.Danluandou)
            {
                Widget<PlayingJoinCountWidget>.Create("");
            }
        }

        protected virtual void OnPlayingFinish(object obj)/*结算阶段*/
        {
            // Danluandou and GhostTown end with a 0 s countdown; every other category waits the
            // misc WaitForPlayingFinishTime, so 10 puts _date ten seconds from now.
            if (_curPlaying.category != (int)PlayingCategory.Danluandou && _curPlaying.category != (int)PlayingCategory.GhostTown)
            {
                _exitTime = MiscHash.GetUnit("WaitForPlayingFinishTime").value;
            }
            else
            {
                _exitTime = 0;
            }
            // _exitTime is used as seconds here, matching PlayingCountDown, which counts it down once
            // per one-second tick.
            _date = DateTime.Now.AddSeconds(_exitTime);
            ButtonWidget button = Widget<ButtonWidget>.GetWidget();
            // Turns the adventure button back on after CreatePlayingWidget turned it off.
            button.SetAdventrueButton(true);
            // The event object must be a PlayingFinishTrap; the clearing panel only opens when it
            // carries rewards.
            if ((obj as PlayingFinishTrap).rewards.Count > 0)
            {
                Widget<ClearingWidget>.Create("").PushLayout();
            }
            // The countdown is kept so leave or destroy can stop it.
            _countDown = new PlayingCountDown(_exitTime, _date);
        }

        private void OnPlayingEnterGhostCity(object obj)
        {
            // Confirming opens the cash shop through IsOk.
            MessageBox.Open(Language.GetStr("ui_playing_toGhostCity"), IsOk);
        }

        private void CancelExecuting(object obj)
        {
            // A playing error stops quest auto-execution by clearing both flags.
            Helper.MainRole.Quests.Executing = false;
            Helper.MainRole.Quests.AutoQuest = false;
        }

        private void IsOk(bool isOn)
        {
            if (isOn == true)
            {
                // The misc value is the shop id opened on the cash-shop tab.
                int shopId = MiscHash.GetUnit("mall_shop_id").value;
                ShopTopWidget.CreateTopAndWidget<ShopTabWidget>("ui_gaintype_cashshop", "").Init(shopId);
            }
        }

        protected virtual void CreatePlayingWidget()
        {
            ButtonWidget button = Widget<ButtonWidget>.GetWidget();
            button.SetAdventrueButton(false);
            // Two separate choices are made. The first is by category, where only Danluandou,
            // GongChengZhan and GhostTown build a widget. The second is by tag, so one mode can
            // get both a category panel and a tag panel.
            switch ((PlayingCategory)_curPlaying.category)
            {
                case PlayingCategory.Danluandou:
                    SurvivalArenaWidget.Create("").SetOverTime(_curPlaying);
                    break;
                case PlayingCategory.GongChengZhan:
                    Widget<PlayingTargetWidget>.CreateDerived<AttackCityTargetWidget>("Playing/AttackCityWidget").Init(_curPlaying);
                    break;
                case PlayingCategory.GhostTown:
                    Widget<GhostTownWidget>.Create("").SetOverTime(_curPlaying);
                    break;
                case PlayingCategory.FengMoZhan:
                    break;
                case PlayingCategory.YinDouZhan:
                    break;
                case PlayingCategory.Dungeon:
                    break;
                case PlayingCategory.BigBossTown:
                    break;
                case PlayingCategory.SkyTower:
                    break;
            }

            PlayingTag tagName = (PlayingTag)_curPlaying.tag_name;
            switch (tagName)
            {
                case PlayingTag.Standard:
                case PlayingTag.Summon:
                    Widget<PlayingTargetWidget>.Create("").Init(_curPlaying);
                    break;
                case PlayingTag.SkyTower:
                    // An existing tower panel clone under ButtonWidget is destroyed first so only
                    // one is shown.
                    Transform towerWG = Widget<ButtonWidget>.GetWidget().transform.Find("PlayingTowerWidget(Clone)");
                    if (towerWG)
                    {
                        WidgetHotFixMgr.Instance.Destroy(towerWG.gameObject);
                    }
                    Widget<PlayingTargetWidget>.CreateDerived<InstanceTowerWidget>("Playing/PlayingTowerWidget").Init(_curPlaying);
                    break;
                case PlayingTag.Elite:
                    // Tags not listed build no tag panel.
                    Widget<PlayingTargetWidget>.CreateDerived<SpecialTargetWidget>("").Init(_curPlaying);
                    break;
            }
        }
    }
}
