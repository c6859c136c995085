/*
 * Abstract base for tabs that show one playing in detail. Awake caches the panel nodes, wires the
 * start button, hides the unopened marker, calls the subclass hook InitTab and registers
 * OnPlayingCount for play-count events. ShowPlaying reads _curPlay, which must be set first, and
 * fills in the title and entry conditions, description, drop list, model and next opening time.
 * ShowTitle sends a count request when the playing has a total-tries condition, OnPlayingCount
 * writes the reply into the _count label, and OnDestroy removes that handler.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Culture.Item;
using Lannono.View;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Playing.Instance
{
	public abstract class PlayingTabWidget<T> : Widget<T> where T : PlayingTabWidget<T>, new()
	{
		/// <summary>
		/// This grid size is handed to ScrollViewEX.Init and is read only when the scroll view is
		/// first created, so subclasses must set it before the first ShowAwardList.
		/// </summary>
		protected int _awardRow = 4;
		protected int _awardCol = 1;
		protected Transform _model;
		protected UnityEngine.UI.Image _modelbg;
		protected UnityEngine.GameObject _modelRawimage;
        protected Text _openTime;
		protected Transform _title;
		protected Transform _desc;
		protected Transform _awardList;
		protected PlayingData _curPlay;
		protected Transform _unopen;
        protected Button _start;
        protected Text _recommendLv;
		/// <summary>
		/// Label for the used count. It is null unless the current playing has a Total condition,
		/// in which case OnPlayingCount ignores replies.
		/// </summary>
		private Text _count;
		protected Transform _content;
        protected ScrollViewEX _scrollViewEX;

		/// <summary>
		/// Called at the end of Awake, after all cached nodes are found and before the count
		/// handler is registered.
		/// </summary>
		protected abstract void InitTab();

		private InstanceRawImage _iri;
		/// <summary>
		/// Shared consume row for ConsumeItem and TeamPos conditions, reset at each ShowTitle so
		/// that one row is built per playing.
		/// </summary>
		private GameObject _descItem;

		public override void Awake()
		{
			_iri = new InstanceRawImage();
			_model = transform.Find("bg/model");
			_modelbg = Utils.FindComponent<UnityEngine.UI.Image>(_model, "bg");
			_modelRawimage = _model.Find("modelpanel/model").gameObject;
            _openTime = Utils.FindComponent<Text>(transform, "bg/desc/openTime/Text");
			_title = transform.Find("bg/desc/title_1");
			_desc = transform.Find("bg/desc/title_2");
			_awardList = transform.Find("bg/desc/title_3");
			_content = transform.Find("bg/desc/title_3/awardlist/list");
			_start = Utils.FindComponent<Button>(transform, "bg/StartButton");
			_start.onClick.AddListener(StarButtonClick);
			_unopen = transform.Find ("bg/unopen");
			_unopen.gameObject.SetActive (false);
			InitTab ();
			EvtDispatcher.Register ((int)Logic.EvtType.PlayingCount,OnPlayingCount,0);
        }

		protected virtual void ShowPlaying()
		{
			ShowTitle ();
			ShowDesc ();
			ShowAwardList ();
			ShowModel ();
			SetOpenTime ();
		}

		protected void ShowTitle()
		{
			Utils.FindComponent<Text> (_title, "title").text = _curPlay.name;
			Transform titleDesc = _title.Find ("desc");
			// Old condition texts are destroyed and both cached references are reset, so nothing
			// from the previous playing stays visible or receives count replies.
			Utils.DestroyChilds (titleDesc);
			_descItem = null;
			_count = null;
			var cons = _curPlay.enter_conds;
			int i = 0;
            foreach(var item in cons)
            {
                Text text = null;
                switch ((GenralType)item.type)
                {
                case GenralType.Total:
					text = GetDescText ().GetComponent<Text> ();
					Utils.SetParent (titleDesc, text.transform);
					// The count label starts at 0 and is updated when the reply arrives in
					// OnPlayingCount.
					MainRole.Playing.PlayingCountGetReq (_curPlay.id);
					_count = text;
					text.text = Language.GetStr ("ui_playing_needcount")+":0";

					PlayingTriesLimitData data = PlayingTriesLimit.GetUnit (item.param);
					text = GetDescText ().GetComponent<Text> ();
					Utils.SetParent (titleDesc, text.transform);
					// The daily limit takes precedence over the weekly one. If the limit row is
					// missing or both counts are zero, this second text keeps its prefab text.
					if (null != data) 
					{
						if (data.daily_count > 0) 
						{
							text.text = Language.GetStr ("ui_playing_dailycount")+":" + data.daily_count;
						} else if (data.weekly_count > 0) 
						{
							text.text =Language.GetStr ("ui_playing_weekcount")+":"+data.weekly_count;
						}
					}
                    break;
                case GenralType.MinLevel:
					text = GetDescText ().GetComponent<Text> ();
					Utils.SetParent (titleDesc, text.transform);
					// Exposed through the protected _recommendLv field.
					_recommendLv = text;
					text.text = Language.GetStr ("ui_playing_minlevel")+":"+item.val.ToString ();
                    break;
                case GenralType.MaxLevel:
					text = GetDescText ().GetComponent<Text> ();
					Utils.SetParent (titleDesc, text.transform);
					text.text = Language.GetStr ("ui_playing_maxlevel") + ":" +item.val.ToString ();
                    break;
                case GenralType.MemberMaxCount:
					text = GetDescText ().GetComponent<Text> ();
					Utils.SetParent (titleDesc, text.transform);
					text.text = Language.GetStr ("ui_playing_joinermaxcount") + ":" + item.val.ToString ();
                    break;
                case GenralType.ConsumeItem:
                    TowerDesc(titleDesc, item,i);
                    break;

                case GenralType.TeamPos:
                    TowerDesc (titleDesc, item, i);
				    break;
                }
                i++;
            }
        }

        protected void ShowDesc()
		{
			Utils.FindComponent<Text> (_desc, "title").text = Language.GetStr("ui_playing_desc");
			Utils.FindComponent<Text> (_desc, "desc/Text").text = Language.GetStr(_curPlay.desc);
		}

		protected void ShowAwardList()
		{
		    RectTransform ar = transform.Find("bg/desc/title_3/awardlist") as RectTransform;
            if (_scrollViewEX == null)
            {
                _scrollViewEX = ar.gameObject.AddComponent<ScrollViewEX>();
                // Created on the first call only and reused afterwards; later calls clear it
                // instead.
                _scrollViewEX.Init(_content as RectTransform, _awardRow, _awardCol, WidgetHotFixMgr.Instance.Destroy);
            }
			Utils.FindComponent<Text> (_awardList, "title").text = Language.GetStr("ui_playing_drop");
            _scrollViewEX.Clear();
		    Utils.DestroyChilds(_content);
            foreach (var item in _curPlay.show_items)
            {
                // Each drop is added as a factory delegate rather than a built grid, and the
                // lambda captures that iteration's item type and count.
                _scrollViewEX.Add(()=> { return AwardGrid(item.type, item.val); });
            }
        }

        HotFixBase AwardGrid(int itemId, int count)
        {
            if (itemId == 0)
            {
                return null;
            }
            AwardItemGrid awardItemGrid = Widget<AwardItemGrid>.Create("Culture/Item/BagGridWidget");
            Utils.SetParent(_content, awardItemGrid.transform);
            awardItemGrid.Id = (ulong)itemId;
            awardItemGrid.Count = count;

            return awardItemGrid;
        }

        /// <summary>
        /// Overload that parents the grid directly under parent, without a scroll view; TowerDesc
        /// uses it for consume items.
        /// </summary>
        void AwardGrid(int itemId, Transform parent, int count)
        {
            if (itemId == 0)
                return;
            AwardItemGrid awardItemGrid = Widget<AwardItemGrid>.Create("Culture/Item/BagGridWidget");
            Utils.SetParent(parent, awardItemGrid.transform);
            awardItemGrid.Id = (ulong)itemId;
            awardItemGrid.Count = count;
        }

        void TowerDesc(Transform titleDesc,TypeParamVal item,int i)
        {
            // At odd condition positions an empty text row is inserted first. For example, with
            // conditions [MinLevel, ConsumeItem] the item sits at index 1, so a blank line
            // precedes the consume row.
            if (i % 2 != 0)
            {
                Text descText = GetDescText().GetComponent<Text>();
                Utils.SetParent(titleDesc, descText.transform);
                descText.text = string.Empty;
            }
            ItemData data = ItemHash.GetUnit (item.param);
            // The consume row is built once per ShowTitle, and later items of the same playing are
            // added to its ItemNodes.
            if (_descItem == null) {
                _descItem = GetDescItem ();
                _descItem.transform.Find ("Text").GetComponent<Text> ().text = Language.GetStr ("ui_playing_consume");
            }
            Utils.SetParent (titleDesc.transform, _descItem.transform);
            Transform itemNode = _descItem.transform.Find ("ItemNodes");
            AwardGrid (data.id, itemNode, item.val);
        }

        protected GameObject GetDescText()
        {
            return ResourceMgr.Instantiate("Prefabs/UI/Playing/Instance/InstanceDescText");
        }

        protected GameObject GetDescItem()
        {
            return ResourceMgr.Instantiate("Prefabs/UI/Playing/Instance/InstanceDescItems");
        }

        private void ShowModel()
		{
			_modelbg.sprite = ResourceMgr.LoadSprite ("Playing/Background/"+_curPlay.bg);
			_iri.Init ((ulong)_curPlay.target_id, _modelRawimage, ModelToRawImage.DefaultPos,1.1f, true, false);
		}

		protected virtual void SetOpenTime ()
		{
			// Local time is used both for the weekday and for the slot comparisons.
			var now = DateTime.Now;
			var curday = now.DayOfWeek;
			string selecttime = string.Empty;
			bool isToday = false;
			bool isOpening = false;
			// Week values are compared with the integer DayOfWeek, where Sunday is 0 and Saturday
			// is 6. The loop takes the first entry, in list order, that has a slot later today or
			// is a later weekday.
			foreach (var w in _curPlay.week) {
				if((int)curday == w)
				{
					isToday = true;
				    for (int i = 0; i < _curPlay.begin_times.Count; i++)
					{
					    // Convert.ToDateTime on a time-only string such as "19:00" yields that
					    // time on today's date, so the slot compares directly with now.
					    var start = Convert.ToDateTime(_curPlay.begin_times[i]);
					    var end = Convert.ToDateTime(_curPlay.end_times[i]);
						int comstart = DateTime.Compare (start, now);
						int comend = DateTime.Compare (end, now);
						if(comstart < 0 && comend > 0)
						{
							isOpening = true;
							break;
						}
						else if(comstart > 0)
						{
							selecttime = _curPlay.begin_times[i];
							break;
						}
					}
					// No slot is still to come today, including when one is open now, so the loop
					// moves on to later days.
					if (selecttime == string.Empty) {
						isToday = false;
					}
				}
				if(!isToday)
				{
					if(w > (int)curday)
					{
						curday = (DayOfWeek)w;
						selecttime = _curPlay.begin_times[0];
						isToday = true;
						break;
					}
				}
			}

			// Example: with week {1,3,5}, begin times {"10:00"} and now Friday 22:00, no later day
			// is in the list, so it wraps to Monday 10:00.
			if (!isToday) {
				curday = (DayOfWeek)_curPlay.week [0];
			    selecttime = _curPlay.begin_times[0];
			}

            string calendar = Language.GetStr("ui_weekday_" + curday.ToString().ToLower());
            // The weekday name is replaced by the today label when the chosen day is the current
            // one.
            if (curday == now.DayOfWeek)
		    {
                calendar = Language.GetStr("ui_weekday_today");
		    }
			if (isOpening) {
                _openTime.text = Language.GetStr("ui_playing_opening");
			} else {
                _openTime.text = Language.GetStr("ui_playing_calendar_opentime") + calendar + " " + selecttime;
			}
		}

        public override void OnEnable ()
		{
            // The null-conditional covers calls that arrive before Awake has created _iri.
            _iri?.OnEnable();
		}

		public override void OnDisable ()
		{
            _iri?.OnDisable();
		}

		public virtual void StarButtonClick()
		{
			PopLayout ();
            EvtDispatcher.Dispatch((int)Logic.EvtType.PlayerHandling);
			MoveToTarget.Instance.AutoMove(_curPlay.enter_id);
		}

		void OnPlayingCount(object obj)
		{
			if (null == _count) {
				return;
			}
			PlayingCountGetRes res = obj as PlayingCountGetRes;
			int id = 0;
			// Uses the param of the first Total condition, the same limit row that ShowTitle
			// looked up, with the same daily-over-weekly preference.
			for (int i = 0; i < _curPlay.enter_conds.Count; i++) {
				if (_curPlay.enter_conds [i].type == (int)GenralType.Total) {
					id = _curPlay.enter_conds [i].param;
					break;
				}
			}
			if (id != 0) {
				PlayingTriesLimitData data = PlayingTriesLimit.GetUnit (id);
				if (null != data) {
					if (data.daily_count > 0) 
					{
						_count.text = Language.GetStr ("ui_playing_needcount")+":"+res.playing_daily_count;
					} else if (data.weekly_count > 0) 
					{
						_count.text = Language.GetStr ("ui_playing_needcount")+":"+res.playing_weekly_count;
					}
				}
			}
		}

		public override void OnDestroy ()
		{
			base.OnDestroy ();
			if (_iri != null) {
				_iri.Clear ();
			}
            EvtDispatcher.Remove((int)Logic.EvtType.PlayingCount, OnPlayingCount);
		}
	}
}
