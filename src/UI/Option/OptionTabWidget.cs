/*
 * Defines the four tabs of the options window: their localized titles and, for each tab index, the
 * single widget it shows.
 */
using System.Collections.Generic;
using Lannono.UI.Base;
using Lannono.View;
using Lannono.DataMgr;
using UnityEngine;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Option
{
    class OptionTabWidget : TabWidget<OptionTabWidget>
    {
        protected override void OnGetTitles(List<string> titles)
        {
            // Titles are added in the same order as the TabIdx cases in OnTabWidgets: basics,
            // quality, chat, auto-fight.
            titles.Add(Wrapper.Language.GetStr("ui_option_tab_basics"));
            titles.Add(Wrapper.Language.GetStr("ui_option_tab_quality"));
            titles.Add(Wrapper.Language.GetStr("ui_option_tab_chat"));
            titles.Add(Wrapper.Language.GetStr("ui_option_tab_autofight"));
        }

        protected override void OnTabWidgets(TabIdx tabIdx, List<MonoBehaviourEx> widgets)
        {
            // Each case creates a fresh widget with an empty Create argument; an index outside
            // these four cases adds no widget.
            switch (tabIdx)
            {
                case TabIdx.First:
                    OptionBaseWidget baseInfo = OptionBaseWidget.Create("");
                    widgets.Add(baseInfo);
                    break;
                case TabIdx.Second:
                    OptionVedioWidget vedioInfo = OptionVedioWidget.Create("");
                    widgets.Add(vedioInfo);
                    break;
                case TabIdx.Third:
                    OptionChatWidget chatInfo = OptionChatWidget.Create("");
                    widgets.Add(chatInfo);
                    break;
                case TabIdx.Four:
                    widgets.Add(OptionAutoFightWidget.Create(""));
                    break;
            }
        }

    }
}
