/*
 * Builds the ranking tab panel with a single localized title. For each tab it creates a RankList,
 * passes the sunk widget to the tab base, and initializes the list with the tab index.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using Lannono.Proto.CS;
using System.Collections.Generic;
using Lannono.View;
using Lannono.Logic.Social;
using Lannono.Logic.Fight;
using Lannono.Base;
using Lannono.UI.Common;
using Lannono.Proto;

namespace Lannono.UI.Social.Rank
{
    public class RankTabWidget : MajorTabWidget<RankTabWidget>
    {
        protected override void OnGetTitles(List<string> titles)
        {
            titles.Add(DataMgr.Wrapper.Language.GetStr("ui_team_lv"));
        }

        protected override void OnTabWidgets(TabIdx tabIdx, List<MonoBehaviourEx> widgets)
        {
            RankList item = Widget<RankList>.Create();
            MonoBehaviourEx mono = item.SinkWidget();
            widgets.Add(mono);
            // RankList adds one to this index to get the rank type it requests.
            item.Init((int)tabIdx);
        }
    }
}
