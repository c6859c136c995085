/*
 * Tabbed guild panel using the second-level tab prefab with four localized titles. When a tab is
 * opened, OnTabWidgets creates that tab's widget: skill research, skill learning, shop or quest.
 * They come in the same order as the titles. Any other TabIdx value adds nothing.
 */
using Lannono.UI.Base;
using Lannono.View;
using Lannono.DataMgr.Wrapper;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Social.Guild {
	public class GuildAwardWidget : TabWidget<GuildAwardWidget>
	{
        protected override string GetItemPath()
        {
            return "Prefabs/UI/Common/DefaultTabLevel2";
        }

        /// <summary>
        /// Title order must match the switch in OnTabWidgets: the first title belongs to
        /// TabIdx.First, and so on through TabIdx.Four.
        /// </summary>
        protected override void OnGetTitles(List<string> titles)
        {
            titles.Add(Language.GetStr("ui_guild_skills"));
            titles.Add(Language.GetStr("ui_guild_learnskills"));
            titles.Add(Language.GetStr("ui_guild_guildshop"));
            titles.Add(Language.GetStr("ui_guild_quest"));
        }


        protected override void OnTabWidgets(TabIdx tabIdx, List<MonoBehaviourEx> widgets)
        {
            switch (tabIdx)
            {
                case TabIdx.First:
                    {
                        widgets.Add(Widget<GuildSkillResearchWidget>.Create(""));
                    }
                    break;
                case TabIdx.Second:
                    {
                        widgets.Add(Widget<GuildSkillLearnWidget>.Create(""));
                    }
                    break;
                case TabIdx.Third:
                    {
                        var shopWidget = Widget<GuildShopWidget>.Create("");
                        // Only the shop widget needs Init before it goes into the tab.
                        shopWidget.Init();
                        widgets.Add(shopWidget);
                    }
                    break;
                case TabIdx.Four:
                    {
                        widgets.Add(Widget<GuildQuestWidget>.Create(""));
                    }
                    break;
            }
        }
	}
}
