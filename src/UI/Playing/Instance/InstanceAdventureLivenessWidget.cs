/*
 * Shows the adventure liveness panel. Awake caches the award node, the award list, the energy
 * slider and the energy label, and Start wires the week and push buttons. Each button opens its
 * widget inside an adventure handle widget with a localized title.
 */
using UnityEngine;
using UnityEngine.UI;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.Base;


namespace Lannono.UI.Playing.Instance
{
    public class InstanceAdventureLivenessWidget : Widget<InstanceAdventureLivenessWidget>
    {
        GameObject _award;
        Transform _adventrueAwardList;
        Slider _adventrueEnergySlider;
        Text _adventrueEnergy;

        public override void Awake()
        {
            _award = transform.Find("panel/awardList/adventrueAward/award").gameObject;
            // The award node is hidden at startup, while its parent, the award list, is cached
            // separately below.
            _award.SetActive(false);
            _adventrueAwardList = transform.Find("panel/awardList/adventrueAward");

            _adventrueEnergySlider = Utils.FindComponent<Slider>(transform, "panel/awardList");
            _adventrueEnergy = Utils.FindComponent<Text>(transform, "panel/adventrueEnergy/bg/Text");
        }

        public override void Start()
        {
            base.Start();

            transform.Find("panel/btn_week").GetComponent<Button>().onClick.AddListener(OpenWeekCalendar);
            transform.Find("panel/btn_push").GetComponent<Button>().onClick.AddListener(OpenPush);
        }

        protected override void OnRefresh()
        {
        }

        void OpenWeekCalendar()
        {
            // The generic argument picks which widget the handle hosts, and the string is the
            // localized title shown with it.
            InstanceAdventureHandleWidget.CreateHandleAndWidget<InstanceAdventureWeekCalendarWidget>(Language.GetStr("ui_playing_calendar_title"));
		}

		void OpenPush()
		{
            InstanceAdventureHandleWidget.CreateHandleAndWidget<InstanceAdventurePushWidget>(Language.GetStr("ui_playing_push"));
		}
    }
}
