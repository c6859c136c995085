/*
 * Shows one day of the sign-in calendar: the day number, its first prize as an award grid, and a
 * hint marking the day as fetched or fetchable. Init stores the day and calls OnRefresh, which
 * asks MainRole.Welfare for that day's state. Toggling the cell on sends a fetch request for a day
 * that has a state and is not yet fetched.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Welfare
{
    public class WelfareSignInGridWidget : Widget<WelfareSignInGridWidget>
    {
        Transform _itemPos;
        Transform _showDayBG;
        Text _showDay;
        Image _getHint;
        /// <summary>
        /// Day number taken from WelfareData.unit. OnRefresh and the toggle handler both look up
        /// the sign-in state by it.
        /// </summary>
        int _day;
        Transform _tip;

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int> {
                3151,
                5607  });
        }

        public override void Awake()
        {
            _itemPos = transform.Find("itempos");
            _showDayBG = transform.Find("bgTag"); ;
            _showDay = Utils.FindComponent<Text>(transform, "txtValue");
            gameObject.GetComponent<Toggle>().onValueChanged.AddListener(OnSignInEveryDayFetchNtf);
            _getHint = Utils.FindComponent<Image>(transform, "getHint");
            _getHint.gameObject.SetActive(false);
        }


        public void Init(WelfareData welfareData)
        {
            _day = welfareData.unit;
            _showDay.text = _day.ToString();
            // Only the first prize is shown, so prizes must hold at least one entry.
            AwardItemGrid grid = AwardItemGrid.CreateAwardItemGrid(welfareData.prizes[0], "Culture/Item/BagGridWidget");
            grid.IsBind = welfareData.is_bind;
            grid.ShowAwardGridEffect = false;
            Utils.SetParent(_itemPos, grid.transform);
            OnRefresh();
        }

        protected override void OnRefresh()
        {
            CondFetch signInDay = MainRole.Welfare.GetSignInDay(_day);
            // A day with no state leaves the hint as it was, which is hidden after Awake.
            if (signInDay != null)
            {
                _getHint.gameObject.SetActive(true);
                if (signInDay.is_fetch)
                {
                    _getHint.sprite = ResourceMgr.LoadSprite("Welfare/get");
                    // A fetched day's hint stops taking clicks, while a fetchable day's hint takes
                    // them.
                    _getHint.raycastTarget = false;
                }
                else
                {
                    _getHint.sprite = ResourceMgr.LoadSprite("Welfare/canGet");
                    _getHint.raycastTarget = true;
                }
            }
        }

        void OnSignInEveryDayFetchNtf(bool isOn)
        {
            // Only switching the toggle on acts; switching it off does nothing.
            if (isOn)
            {
                Hades.Proto.Com.CondFetch signInDay = MainRole.Welfare.GetSignInDay(_day);

                if (signInDay != null)
                {
                    if (signInDay.is_fetch == false)
                    {
                        MainRole.Welfare.SendDailyActSignInEveryDayFetchNtf(_day);
                    }
                }
            }
        }


    }

}
