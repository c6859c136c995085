/*
 * Top-level opening-event window with two tabs, the opening-event panel and the prayer panel. It
 * uses the same title and factory dictionary as OpenSuitWidget: OnGetTitles registers each title
 * with a factory keyed by TabIdx, and OnTabWidgets runs the factory for the selected tab. It also
 * exposes shared text colors.
 */
using Lannono.DataMgr;
using Lannono.Logic;
using Lannono.UI.Base;
using Lannono.View;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Welfare
{
    public class OpensuitActivityWidget : MajorTabWidget<OpensuitActivityWidget>
    {
        /// <summary>
        /// RGB is given as 0–255 components divided by 255, so Yellow is (212, 190, 134); alpha
        /// defaults to 1.
        /// </summary>
        public static Color White = new Color(228f / 255f, 228f / 255f, 228f / 255f);
        public static Color Yellow = new Color(212f / 255f, 190f / 255f, 134f / 255f);
        public static Color Purple = new Color(201f / 255f, 91f / 255f, 200f / 255f);
        public static Color Red = new Color(255f / 255f, 61f / 255f, 0f);

        Dictionary<TabIdx, System.Action<List<MonoBehaviourEx>>> _initTabCall;
        TabIdx _index = TabIdx.First;

        protected override void OnGetTitles(List<string> titles)
        {
            _index = TabIdx.First;
            // Rebuilt on each call so that TabIdx.First again maps to the first title.
            _initTabCall = new Dictionary<TabIdx, System.Action<List<MonoBehaviourEx>>>();
            AddTitle("ui_phase_open_suit", titles, CreateOpenSuitWidget);
            AddTitle("ui_phase_pray", titles, CreatePrayWidget);
        }

        void AddTitle(string title, List<string> titles, System.Action<List<MonoBehaviourEx>> action)
        {
            titles.Add(DataMgr.Wrapper.Language.GetStr(title));
            _initTabCall.Add(_index, action);
            _index = _index + 1;
        }

        protected string GetMenuPath()
        {
            return "Prefabs/UI/Social/Team/MyTeamWidgetTab";
        }

        protected override void OnTabWidgets(TabIdx tabIdx, List<MonoBehaviourEx> widgets)
        {
            if (_initTabCall.ContainsKey(tabIdx))
                _initTabCall[tabIdx](widgets);
        }

        void CreateOpenSuitWidget(List<MonoBehaviourEx> widgets)
        {
            OpenSuitWidget widget = OpenSuitWidget.Create("");
            widgets.Add(widget);
        }

        void CreatePrayWidget(List<MonoBehaviourEx> widgets)
        {
            PrayWidget widget = PrayWidget.Create("");
            widgets.Add(widget);


        }
    }
}
