/*
 * One row of the weekly timetable, made of a time label and seven day labels. Awake finds the
 * labels, blanks the day texts and stores them in _week from Monday to Sunday, so a week value
 * indexes that list directly. The Init overloads then fill in the time and write a label into each
 * day the playing runs on.
 */
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.View;
using UnityEngine;
using UnityEngine.UI;
using Lannono.DataMgr;
using System.Collections.Generic;
using Lannono.DataMgr.Wrapper;
using Lannono.Base;

namespace Lannono.UI.Playing.Instance
{
	public class InstanceTimeLine : HotFixBase
	{
		/// <summary>
		/// Index 0 is Monday and index 6 is Sunday, so a week value outside 0 to 6 throws when used
		/// as an index.
		/// </summary>
		private List<Text> _week;
		private Text _time;
		private Text _monday;
        private Text _tuesday;
        private Text _wednesday;
		private Text _thursday;
		private Text _friday;
		private Text _saturday;
		private Text _sunday;

        public override void Awake()
        {
			_week = new List<Text>();
			_time = Utils.FindComponent<Text> (transform, "time");
			_monday = Utils.FindComponent<Text> (transform, "monday");
			_monday.text = "";
			_week.Add (_monday);
			_tuesday = Utils.FindComponent<Text> (transform, "tuesday");
			_tuesday.text = "";
			_week.Add (_tuesday);
			_wednesday = Utils.FindComponent<Text> (transform, "wednesday");
			_wednesday.text = "";
			_week.Add (_wednesday);
			_thursday = Utils.FindComponent<Text> (transform, "thursday");
			_thursday.text = "";
			_week.Add (_thursday);
			_friday = Utils.FindComponent<Text> (transform, "friday");
			_friday.text = "";
			_week.Add (_friday);
			_saturday = Utils.FindComponent<Text> (transform, "saturday");
			_saturday.text = "";
			_week.Add (_saturday);
			_sunday = Utils.FindComponent<Text> (transform, "sunday");
			_sunday.text = "";
			_week.Add (_sunday);
        }

	    public void Init (string beginTime, List<PlayingData> playings)
		{
			_time.text = beginTime;
			foreach (var p in playings) 
			{
				foreach (var w in p.week) 
				{
					// When several playings share a day, the last one in the list overwrites the
					// earlier labels.
					_week [w].text = Language.GetStr (p.name);
				}
			}
		}

		public void Init (string beginTime, PlayingData playingData)
		{
		    // Begin and end times are paired by index, so the row shows, for example,
		    // "10:00~12:00" for the slot whose begin time equals beginTime. If no slot matches,
		    // _time keeps its prefab text.
		    for (int i = 0; i < playingData.end_times.Count; i++)
		    {
		        if (beginTime == playingData.begin_times[i])
		        {
		            _time.text = beginTime + "~" + playingData.end_times[i];
		        }
		    }
			foreach (int w in playingData.week) 
			{
			    // Categories are grouped under shared labels: KingdomOfGod shows the boss label,
			    // and Brave, Hell and Broken share the single-instance label. Only unmatched
			    // categories fall back to the playing's own localized name.
			    if (playingData.category == (int) PlayingType.KingdomOfGod)
			    {
                    _week[w].text = Language.GetStr("ui_playing_pcboss");
			    }
			    else if (playingData.category == (int)PlayingType.Brave || 
                    playingData.category == (int)PlayingType.Hell || 
                    playingData.category == (int)PlayingType.Broken)
			    {
			        _week[w].text = Language.GetStr("ui_playing_pcsingleinstance");
			    }
			    else if (playingData.category == (int) PlayingType.Multi)
			    {
                    _week[w].text = Language.GetStr("ui_playing_pcmultiinstance");
                }
			    else if (playingData.category == (int) PlayingType.SkyTower)
			    {
                    _week[w].text = Language.GetStr("ui_playing_skyTower");
                }
			    else
			    {
			        _week[w].text = Language.GetStr(playingData.name);
			    }
			}
		}
    }
}
