/*
 * Main playing window with six tabs. OnGetTitles supplies the tab labels, GetItemPath names the
 * prefab for each tab button, and OnTabWidgets creates the content widget for the tab index it is
 * given and adds it to the supplied list.
 */
using UnityEngine;
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using Lannono.View;
using Lannono.Proto.FM;

namespace Lannono.UI.Playing.Instance
{
	public class InstanceMainWidget :MajorTabWidget<InstanceMainWidget>
	{
		/// <summary>
		/// Public resource folder path for this screen's icon sprites.
		/// </summary>
		public const string SpritePath = "Playing/Instance/Icon/";

		delegate void InitWidget (List<Component> widgets);

		protected override void OnGetTitles (List<string> titles)
		{
            // Titles are added in the same order as the TabIdx cases below, from First to Six.
            titles.Add(Language.GetStr("ui_playing_dailyGoals"));
			titles.Add(Language.GetStr("ui_playing_adventure"));
			titles.Add(Language.GetStr("ui_playing_pcsingleinstance"));
			titles.Add(Language.GetStr("ui_playing_pcmultiinstance"));
			titles.Add(Language.GetStr("ui_playing_pcspecialterritory"));
            titles.Add(Language.GetStr("ui_playing_pcboss"));
		}

		protected override string GetItemPath ()
		{
			return "Prefabs/UI/Social/Team/MyTeamWidgetTab";
		}

        protected override void OnTabWidgets(TabIdx tabIdx, List<MonoBehaviourEx> widgets)
        {
            switch (tabIdx)
            {
            case TabIdx.First:
                DailyGoalsWidget daily = Widget<DailyGoalsWidget>.Create("Playing/Instance/DailyGoalsWidget");
                widgets.Add(daily);
                break;
			case TabIdx.Second:
                // Tabs two through six all load the same DungeonWidget prefab, and the component
                // type given to Create decides which behaviour the tab gets.
                ActivityTowerWidget dungeon = Widget<ActivityTowerWidget>.Create("Playing/Instance/DungeonWidget");
				widgets.Add (dungeon);
				break;
			case TabIdx.Third:
				GoldChallengeWidget goldChallenge = Widget<GoldChallengeWidget>.Create ("Playing/Instance/DungeonWidget");
				widgets.Add (goldChallenge);
				break;
			case TabIdx .Four:
				MaterialsChallengeWidget materialsChallenge = Widget<MaterialsChallengeWidget>.Create ("Playing/Instance/DungeonWidget");
				widgets.Add (materialsChallenge);
				break;
			case TabIdx.Five:
				MultiInstanceWidget multiInstance = Widget<MultiInstanceWidget>.Create ("Playing/Instance/DungeonWidget");
				widgets.Add (multiInstance);
				break;
            case TabIdx.Six:
                WildBossWidget wildBossInstance = Widget<WildBossWidget>.Create ("Playing/Instance/DungeonWidget");
				widgets.Add (wildBossInstance);
				break;
            }
        }
	}
}
