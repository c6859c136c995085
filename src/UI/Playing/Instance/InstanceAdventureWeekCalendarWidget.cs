/*
 * Builds a weekly timetable of playings grouped by start time. Start localizes the header labels,
 * then InitCalendarData fills _calendar, mapping each begin time string to the playings that start
 * then, and records each new key in _times. After _times is sorted by hour, InitCalendar
 * instantiates one InstanceTimeLine row per time and playing under the content node. The close
 * button calls OnDestroy, which destroys the widget.
 */
using UnityEngine;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using Lannono.View;
using Lannono.UI.Story;
using Lannono.Proto.FM;
using UnityEngine.UI;
using Lannono.Base;
using System.Collections.Generic;

namespace Lannono.UI.Playing.Instance
{
	public class InstanceAdventureWeekCalendarWidget : Widget<InstanceAdventureWeekCalendarWidget>
	{
		/// <summary>
		/// Each key is a begin time string exactly as stored in begin_times, and its list holds
		/// every playing added with that time, in insertion order.
		/// </summary>
		Dictionary<string,List<PlayingData>> _calendar;
        /// <summary>
        /// Holds the distinct keys of _calendar, and the row order of the timetable follows this
        /// list.
        /// </summary>
        List<string> _times;
		Transform _content;
		Button _close;

        public override void Awake()
		{
			_calendar = new Dictionary<string, List<PlayingData>>();
			_times = new List<string>();
			_content = transform.Find("adventures/content");

			_close = Utils.FindComponent<Button>(transform, "close");
			_close.onClick.AddListener(OnDestroy);
		}

		public override void Start()
		{
			base.Start();

			Utils.FindComponent<Text> (transform, "title/opentime").text = Language.GetStr("ui_playing_calendar_opentime");
			Utils.FindComponent<Text> (transform, "title/monday").text = Language.GetStr("ui_weekday_monday");
			Utils.FindComponent<Text> (transform, "title/tuesday").text = Language.GetStr("ui_weekday_tuesday");
			Utils.FindComponent<Text> (transform, "title/wednesday").text = Language.GetStr("ui_weekday_wednesday");
			Utils.FindComponent<Text> (transform, "title/thursday").text = Language.GetStr("ui_weekday_thursday");
			Utils.FindComponent<Text> (transform, "title/friday").text = Language.GetStr("ui_weekday_friday");
			Utils.FindComponent<Text> (transform, "title/saturday").text = Language.GetStr("ui_weekday_saturday");
			Utils.FindComponent<Text> (transform, "title/sunday").text = Language.GetStr("ui_weekday_sunday");
			Utils.FindComponent<Text> (transform, "tips").text = Language.GetStr("ui_playing_calendar_tips");

			InitCalendarData();
            InitCalendar();
		}

        void InitCalendarData()
		{
			// Every Dungeon and Instance playing is added, while each later tag contributes only
			// its first entry.
			List<PlayingData> playings = PlayingHash.GetTagPlayings (PlayingTag.Dungeon);
			foreach (var v in playings) 
			{
				CalendarAdd (v);
			}
			playings = PlayingHash.GetTagPlayings (PlayingTag.Instance);
			foreach (var v in playings) 
			{
				CalendarAdd (v);
			}
			playings = PlayingHash.GetTagPlayings (PlayingTag.Gold);
			CalendarAdd (playings[0]);
			playings = PlayingHash.GetTagPlayings (PlayingTag.Materials);
			CalendarAdd (playings[0]);
			playings = PlayingHash.GetTagPlayings (PlayingTag.Multi);
			CalendarAdd (playings[0]);
			playings = PlayingHash.GetTagPlayings (PlayingTag.WildBoss);
			CalendarAdd (playings[0]);

            // Sorts by the first two characters read as an integer, so "09:30" orders as 9 and
            // "18:00" as 18. Times within the same hour compare as equal, so minutes do not decide
            // their order.
            _times.Sort(delegate (string x, string y) {
                int timeX = int.Parse(x.Substring(0, 2));
                int timeY = int.Parse(y.Substring(0, 2));
                return timeX.CompareTo(timeY);
            });
        }

        void CalendarAdd(PlayingData playing)
        {
            // A playing with several begin times is added under each of them, so it gets one row
            // per time.
            foreach (var time in playing.begin_times)
            {
                if (_calendar.ContainsKey(time))
                {
                    _calendar[time].Add(playing);
                }
                else
                {
                    _calendar.Add(time, new List<PlayingData>());
                    _calendar[time].Add(playing);
                    _times.Add(time);
                }
            }
        }

        void InitCalendar()
		{
            // Each (time, playing) pair becomes its own row, so two playings sharing a time
            // produce two rows rather than one merged row.
            foreach(var time in _times)
            {
                foreach(var playing in _calendar[time])
                {
                    GameObject go = ResourceMgr.Instantiate("Prefabs/UI/Playing/Instance/InstanceTimeLine");
                    InstanceTimeLine itl = new InstanceTimeLine();
                    itl.InitGameObject(go);
                    itl.Init(time, playing);

                    Utils.SetParent(_content, go.transform);
                }
            }
        }

		public override void OnDestroy()
		{
			DestroyMyself ();
		}
	}
}
