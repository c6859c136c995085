/*
 * Drives a collapsible left-side panel with two tabs, quest and team, whose bodies are the Quest
 * and TeamWidget widgets built in Awake and placed under the "show" container. Choosing a tab that
 * isn't current only swaps which embedded body is visible. Choosing the current tab again opens
 * the matching full-screen widget through MainTopWidget. The stretch and pack-up buttons slide
 * both "show" and "element" along x with DOTween, and collapsing hides them only once the slide
 * ends. A playing flag, set from outside by OnPlaying and OnPlayingLeave, keeps the team body
 * shown and stops the quest screen from opening.
 */
using System.Collections.Generic;
using Lannono.DataMgr.Wrapper;
using Lannono.UI;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Social.Team;
using Lannono.UI.Target;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Lannono.UI.Scene
{
    public class LeftTabWidget : TabWidget<LeftTabWidget>
    {
        
        private Button _stretch;       
        private Button _packUp;
        private Transform _element;
        private Transform _show;

        private Quest _questWidget;

        private TeamWidget _teamWidget;

        /// <summary>
        /// Set by the first call to OpenWidget, which then returns without opening anything; only
        /// later repeat selections open a full widget.
        /// </summary>
        private bool _first = false;

        private bool _isMove = false;

        private float _distanceX = 0.0f;
        
        /// <summary>
        /// Seconds for every slide tween in Stretch and PackUp; both containers share it, so they
        /// finish together.
        /// </summary>
        private readonly float _duration = 0.5f;

        private Vector3 _curElementPos;
        private Vector3 _curShowPos;

        /// <summary>
        /// True between OnPlaying and OnPlayingLeave; read by OpenTab and OpenWidget.
        /// </summary>
        private bool _isPLaying = false;

        public TeamWidget TeamWidget
        {
            get { return _teamWidget; }
        }

        public Quest QuestWidget
        {
            get { return _questWidget; }
        }
        
        public override void Awake()
        {
            _isMove = false;
            _distanceX = 0;
            _stretch = Utils.FindComponent<Button>(transform, "btn_Stretch");
            _packUp = Utils.FindComponent<Button>(transform, "show/btn_PackUp");
            _element = transform.Find("element");
            _show = transform.Find("show");
             // Both bodies are parented under "show", so they slide and hide with it.
             _questWidget = Widget<Quest>.Create();
             SetChild(_show, _questWidget.transform);
            _teamWidget = Widget<TeamWidget>.Create();
            SetChild(_show, _teamWidget.transform);
        }

        public override void Start()
        {
            _stretch.onClick.AddListener(Stretch);
            _packUp.onClick.AddListener(PackUp);
            // The panel starts expanded, so at first only the pack-up button is usable.
            _stretch.gameObject.SetActive(false);
            base.Start();
        }

        /// <summary>
        /// Re-activates everything PackUpFinish hid before tweening, since inactive objects would
        /// slide unseen; both containers return to anchored x 0.
        /// </summary>
        private void Stretch()
        {
            _stretch.gameObject.SetActive(false);
            _show.gameObject.SetActive(true);
            _element.gameObject.SetActive(true);
            _packUp.gameObject.SetActive(true);
            
            (_show as RectTransform).DOAnchorPosX(0, _duration);
            (_element as RectTransform).DOAnchorPosX(0, _duration);

        }

        /// <summary>
        /// Slides both containers to anchored x -300; deactivation waits for the show tween's
        /// OnComplete so the slide stays visible.
        /// </summary>
        private void PackUp()
        {
            var tween = (_show as RectTransform).DOAnchorPosX(-300f,_duration);
            (_element as RectTransform).DOAnchorPosX(-300, _duration);
            tween.OnComplete(PackUpFinish);
        }

        /// <summary>
        /// Swaps the buttons so that only stretch remains to reopen the panel.
        /// </summary>
        private void PackUpFinish()
        {
            _show.gameObject.SetActive(false);
            _element.gameObject.SetActive(false);
            _packUp.gameObject.SetActive(false);
            _stretch.gameObject.SetActive(true);
        }

        protected override string SetItemChoiceTextColor()
        {
            return "ui_main_quest_Choice_color";
        }

        protected override string SetItemNochoiceTextColor()
        {
            return "ui_main_quest_noChoice_color";
        }

        protected override string GetItemPath()
        {

            return "Prefabs/UI/Common/DefaultTabLevel2";
        }

        /// <summary>
        /// Title order must match TabIdx: the first title pairs with TabIdx.First (quest) and the
        /// second with TabIdx.Second (team) in OpenTab and OpenWidget.
        /// </summary>
        protected override void OnGetTitles(List<string> titles)
        {
            titles.Add(Language.GetStr("ui_text_quest"));
            titles.Add(Language.GetStr("ui_text_team"));
        }

        /// <summary>
        /// -1 means no tab chosen yet, so the first selection always goes through OpenTab rather
        /// than OpenWidget.
        /// </summary>
        private int _curTabIdx = -1;

        /// <summary>
        /// Example: selecting team while quest is current stores the index and swaps bodies;
        /// selecting team again opens MainTeamWidget, after the one skipped OpenWidget call.
        /// </summary>
        protected override void OnTabChange(bool isOn, int tabIdx)
        {          
            // The deselection event of the previous tab is ignored; only the newly selected tab
            // acts.
            if (!isOn)
            {
                return;
            }
 
            if (tabIdx == _curTabIdx)
            {
                OpenWidget(tabIdx);
            }
            else
            {
                _curTabIdx = tabIdx;
                OpenTab();
            }
        }

        private void OpenWidget(int idx)
        {
            if (!_first)
            {
                _first = true;
                return;
            }
            switch ((TabIdx)idx)
            {
                case TabIdx.First:
                {
                    if (!_isPLaying)
                    {
                        MainTopWidget.CreateTopAndWidget<MainQuestWidget>("ui_text_quest");
                    }
                    break;
                }
                case TabIdx.Second:
                {
                    // With no team info or no members, asks the team widget's message manager for
                    // nearby teams instead of opening the team screen.
                    if (MainRole.Team.TeamInfo == null || MainRole.Team.TeamMembers.Count == 0)
                    {
                        _teamWidget.TeamMessageMrg.GetNearTeam();
                    }
                     else
                    {
                        MainTopWidget.CreateTopAndWidget<MainTeamWidget>("ui_text_team", "Common/LeftTabWidget");
                    }
                        break;
                }
            }
        }

        private void OpenTab()
        {
            // While playing, the team body is shown whichever tab is selected.
            if (_isPLaying)
            {
                QuestWidget.gameObject.SetActive(false);
                TeamWidget.gameObject.SetActive(true);
            }
            else
            {
                QuestWidget.gameObject.SetActive(_curTabIdx == (int) TabIdx.First);
                _teamWidget.gameObject.SetActive(_curTabIdx == (int) TabIdx.Second);
            }
        }

        public void OnPlaying()
        {
            _isPLaying = true;
        }

        public void OnPlayingLeave()
        {
            _isPLaying = false;
        }

        /// <summary>
        /// Reapplies body visibility each time the panel is enabled, picking up playing-state
        /// changes made while it was hidden.
        /// </summary>
        public override void OnEnable()
        {
            OpenTab();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            _teamWidget = null;
            _questWidget = null;
        }
        
    }
}
