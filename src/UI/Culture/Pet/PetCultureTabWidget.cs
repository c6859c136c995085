/*
 * Builds the pet culture screen as a major tab widget with four tabs. OnGetTitles supplies one
 * localized title per tab, and OnTabWidgets is called with a tab index to fill the list of widgets
 * for that tab. Every tab gets the same pair: a PetFeedPanelWidget with RoleId 0, followed by an
 * AmuletBagPageWidget loaded from the Culture/Item/BagPageWidget prefab.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.CS;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Culture.Item;
using Lannono.Logic.Culture;
using Lannono.Proto.FM;
using Lannono.Proto.Com;
using Lannono.View;

namespace Lannono.UI.Culture.Pet
{
    public class PetCultureTabWidget : MajorTabWidget<PetCultureTabWidget>
    {
        public int TabIndex = 0;
        protected override void OnGetTitles(List<string> titles)
        {
            // Titles are added in tab order, so the first title labels TabIdx.First and the fourth
            // labels TabIdx.Four; adding or reordering titles must be matched by the cases in
            // OnTabWidgets.
            titles.Add(Language.GetStr("喂养"));
            titles.Add(Language.GetStr("加点"));
            titles.Add(Language.GetStr("进化"));
            titles.Add(Language.GetStr("变色"));
        }

        protected override void OnTabWidgets(Base.TabIdx tabIdx, List<Lannono.View.MonoBehaviourEx> widgets)
        {
            // A TabIdx outside First to Four matches no case and leaves the widget list empty.
            switch (tabIdx)
            {
                case TabIdx.First:
                    var feeder1 = Widget<PetFeedPanelWidget>.Create("");
                    feeder1.RoleId = 0L;
                    widgets.Add(feeder1);
                    var bagpage1 = Widget<AmuletBagPageWidget>.Create("Culture/Item/BagPageWidget");
                    widgets.Add(bagpage1);
                    break;
                case TabIdx.Second:
                    var feeder2 = Widget<PetFeedPanelWidget>.Create("");
                    feeder2.RoleId = 0L;
                    widgets.Add(feeder2);
                    var bagpage2 = Widget<AmuletBagPageWidget>.Create("Culture/Item/BagPageWidget");
                    widgets.Add(bagpage2);
                    break;
                case TabIdx.Third:
                    var feeder3 = Widget<PetFeedPanelWidget>.Create("");
                    feeder3.RoleId = 0L;
                    widgets.Add(feeder3);
                    var bagpage3 = Widget<AmuletBagPageWidget>.Create("Culture/Item/BagPageWidget");
                    widgets.Add(bagpage3);
                    break;
                case TabIdx.Four:
                    var feeder4 = Widget<PetFeedPanelWidget>.Create("");
                    feeder4.RoleId = 0L;
                    widgets.Add(feeder4);
                    var bagpage4 = Widget<AmuletBagPageWidget>.Create("Culture/Item/BagPageWidget");
                    widgets.Add(bagpage4);
                    break;
            }
        }
    }
}
