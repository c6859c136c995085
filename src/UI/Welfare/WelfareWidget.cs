/*
 * Builds the welfare window as a set of tabs, each backed by a widget created on demand.
 * OnGetTitles fills the title list and, through AddTitle, maps each tab index in order to a
 * creator method. OnTabWidgets later runs the creator for the chosen tab. The seven-day tab is
 * left out once its state is Fetch, which shifts the indexes of every tab after it down by one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Base;
using Lannono.UI.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using Lannono.View;

namespace Lannono.UI.Welfare
{
    public class WelfareWidget : MajorTabWidget<WelfareWidget>
    {

		/// <summary>
		/// Shared text colours, written as 0–255 channel values divided by 255; for example, Red is
		/// 255, 61, 0.
		/// </summary>
		public static Color White = new Color(228f / 255f, 228f / 255f, 228f / 255f);
		public static Color Yellow = new Color(212f / 255f, 190f / 255f, 134f / 255f);
		public static Color Purple = new Color(201f / 255f, 91f / 255f, 200f / 255f);
		public static Color Red = new Color(255f / 255f, 61f / 255f, 0f / 255f);

		/// <summary>
		/// Maps each tab index to its creator method. It is rebuilt every time OnGetTitles runs.
		/// </summary>
		private Dictionary<TabIdx, Action<List<MonoBehaviourEx>>> _initTabCall;
        private TabIdx _index;

        protected override void OnGetTitles(List<string> titles)
        {
            // Reset before any titles are added, so indexes restart at First and line up with the
            // positions in titles.
            _index = TabIdx.First;
            _initTabCall = new Dictionary<TabIdx, Action<List<MonoBehaviourEx>>>();
            AddTitle("ui_welfare_tab_first_recharge", titles, CreateFirstRechargeWidget);
            AddTitle("ui_welfare_tab_signin", titles, CreateSignInWidget);
            AddTitle("ui_welfare_tab_level", titles, CreateLvGiftWidget);
            AddTitle("ui_welfare_tab_online", titles, CreateOnlineGiftWidget);
            AddTitle("ui_welfare_tab_lucky", titles, CreateWelfareLuckyWidget);
            if (MainRole.Welfare.SevenDayState != Proto.Com.WelfareState.Fetch)
            {
                AddTitle("ui_welfare_tab_sevenday", titles, CreateSevenDayWidget);
            }
            AddTitle("ui_welfare_tab_grow", titles, CreateGrowthFundWidget);
            AddTitle("ui_welfare_tab_shop", titles, CreateMysticalShopWidget);
        }

        /// <summary>
        /// Adds the localized title and its creator under the current index, then advances the
        /// index. For example, the third call maps First + 2 to CreateLvGiftWidget.
        /// </summary>
        void AddTitle(string title, List<string> titles, Action<List<MonoBehaviourEx>> action)     
        {
            titles.Add(Language.GetStr(title));
            _initTabCall.Add(_index, action);
            _index += 1;
        }


        protected override string GetItemPath()
        {
            return "Prefabs/UI/Social/Team/MyTeamWidgetTab";
        }

        protected override void OnTabWidgets(TabIdx tabIdx, List<MonoBehaviourEx> widgets)
        {
            // An index with no registered creator adds no widgets.
            if (_initTabCall.ContainsKey(tabIdx))
            {
                _initTabCall[tabIdx](widgets);
            }
        }

        /// <summary>
        /// Each creator makes its widget and appends it to the list passed in by OnTabWidgets.
        /// </summary>
        void CreateFirstRechargeWidget(List<MonoBehaviourEx> widgets)
        {
            FirstRechargeWidget widget = Widget<FirstRechargeWidget>.Create("");
            widgets.Add(widget);
        }

        void CreateSignInWidget(List<MonoBehaviourEx> widgets)
        {
            SignInWidget widget = Widget<SignInWidget>.Create("");
            widgets.Add(widget);
        }

        void CreateLvGiftWidget(List<MonoBehaviourEx> widgets)
        {
            LvGiftWidget widget = Widget<LvGiftWidget>.Create("");
            widgets.Add(widget);
        }

        void CreateOnlineGiftWidget(List<MonoBehaviourEx> widgets)
        {
            OnlineGiftWidget widget = Widget<OnlineGiftWidget>.Create("");
            widgets.Add(widget);
        }

        void CreateSevenDayWidget(List<MonoBehaviourEx> widgets)
        {
            SevenDayWidget widget = Widget<SevenDayWidget>.Create("");
            widgets.Add(widget);
        }

        void CreateWelfareLuckyWidget(List<MonoBehaviourEx> widgets)
        {
            // The only creator here that passes a non-empty argument to Create.
            WelfareLuckyWidget widget = Widget<WelfareLuckyWidget>.Create("Welfare/LuckyWidget");
            widgets.Add(widget);
        }

        void CreateGrowthFundWidget(List<MonoBehaviourEx> widgets)
        {
            GrowthFundWidget widget = Widget<GrowthFundWidget>.Create("");
            widgets.Add(widget);
        }

        void CreateRecruitFriendsWidget(List<MonoBehaviourEx> widgets)
        {
            RecruitFriendsWidget widget = Widget<RecruitFriendsWidget>.Create("");
            widgets.Add(widget);
        }

        void CreateSpecialGiftWidget(List<MonoBehaviourEx> widgets)
        {
            SpecialGiftWidget widget = Widget<SpecialGiftWidget>.Create("");
            widgets.Add(widget);
        }

        void CreateMysticalShopWidget(List<MonoBehaviourEx> widgets)
        {
            MysticalShopWidget widget = Widget<MysticalShopWidget>.Create("");
            widgets.Add(widget);
        }
    }
}
