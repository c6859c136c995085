using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Logic.Playing;
using Lannono.Logic.Target;
using Lannono.Net;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Culture.Item;
using Lannono.UI.Fight;
using Lannono.UI.Playing.Instance;
using Lannono.UI.Login;
using Lannono.UI.Scene;
using Lannono.View.Fight;
using Lannono.UI.Playing;

namespace Lannono.UI.Playing.Instance
{
    /// <summary>
    /// Activity page that groups playings under two collapsible big tabs, daily and limited, in a
    /// DropDownList built from the scroll view. Each small tab selects its playing, records it as
    /// its big tab's LastPlaying and shows it; turning a big tab on shows its last selection again.
    /// When both categories are empty the unopen marker shows and the model and start button are
    /// hidden.
    /// </summary>
    public class InstanceActivityWidget : PlayingTabWidget<InstanceActivityWidget>
    {
        protected Lannono.UI.Common.DropDownList _dropDownList;

        public override void Awake()
        {
            Transform _ = transform.Find("bg/element/ScrollView");          
            // Created before base.Awake so the list exists for anything the base runs during
            // Awake.
            _dropDownList = new Lannono.UI.Common.DropDownList(_.gameObject);

            base.Awake();
        }

        protected override void InitTab()
        {
            // With both lists empty the two big tabs are still created, just without small tabs.
            if (PlayingHash.GetPlayings(PlayingCategory.PC_Daily).Count == 0 && PlayingHash.GetPlayings(PlayingCategory.PC_Limited).Count == 0)
            {
                _unopen.gameObject.SetActive(true);
                _model.gameObject.SetActive(false);
                _start.gameObject.SetActive(false);
            }

            GameObject daily = InitBigTab("ui_playing_pcdaily");
            GameObject limited = InitBigTab("ui_playing_pclimint");
            // If these toggles change, the big-tab listener runs while LastPlaying is still null,
            // so nothing is shown yet.
            daily.GetComponent<Toggle>().isOn = true;
            limited.GetComponent<Toggle>().isOn = false;
            InitSmallTabs(limited, PlayingCategory.PC_Limited);
            // Daily is filled last, so when it has playings its first one ends up as _curPlay and
            // shown; otherwise the first limited playing stays shown.
            InitSmallTabs(daily, PlayingCategory.PC_Daily);
        }

        protected GameObject InitBigTab(string title)
        {
            GameObject big = ResourceMgr.Instantiate(GetBigTabPath());
            new ActivityBigTab().InitGameObject(big);

            Utils.FindComponent<Text>(big.transform, "Text").text = Language.GetStr(title);
            _dropDownList.AddBigTab(big, "nochoice", "choice", "choice");

            // Only turning on reacts; the big tab then re-shows the playing chosen last under it.
            big.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool isOn) 
            {
                if(isOn)
                {
                    OnBigTabClick(big.GetComponent<ActivityBigTab>());
                }
            });

            return big;
        }

        private void InitSmallTabs(GameObject bigTab, PlayingCategory pg)
        {
            List<PlayingData> playings = PlayingHash.GetPlayings(pg);
            bool isFirst = true;
            foreach (PlayingData item in playings)
            {
                GameObject small = InitSmallTab(bigTab);
                // The listener captures this iteration's item and big tab, and also stores the
                // item as LastPlaying for re-showing later.
                small.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool isOn)
                {
                    if (isOn)
                    {
                        _curPlay = item;
                        bigTab.GetComponent<ActivityBigTab>().LastPlaying = item;
                        ShowPlaying();
                    }
                });
                string title = Language.GetStr(item.name);
                Utils.FindComponent<Text>(small.transform, "Text").text = title;

                if (isFirst)
                {
                    isFirst = false;
                    // Turning the first small tab on fires its listener, selecting and showing
                    // that playing.
                    small.GetComponent<Toggle>().isOn = true;
                }
            }
        }

        private void OnBigTabClick(ActivityBigTab abt)
        {
            // A big tab with no selection yet leaves _curPlay unchanged.
            if (abt.LastPlaying != null)
            {
                _curPlay = abt.LastPlaying;
                ShowPlaying();
            }
        }

        private GameObject InitSmallTab(GameObject bigTab)
        {
            GameObject small = ResourceMgr.Instantiate(GetSmallTabPath());
            _dropDownList.AddSmallTab(bigTab, small);
            return small;
        }

        protected string GetSmallTabPath()
        {
            return "Prefabs/UI/Playing/Instance/InstanceActivityWidgetSmallTab";
        }

        protected string GetBigTabPath()
        {
            return "Prefabs/UI/Playing/Instance/InstanceActivityWidgetBigTab";
        }

    }
}
