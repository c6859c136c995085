/*
 * Shows the main role's quests in five tabs, one per quest category, with a list of toggle rows
 * and a shared description panel. Switching or refreshing a tab clears the description, destroys
 * the rows and rebuilds them from the role's quests of that type, all in one toggle group. A
 * clicked row records its quest key and item. A rebuild then switches on that quest's new row, or
 * the first row if the quest is gone, or the first row when nothing was remembered. Moving to a
 * different tab forgets the remembered item.
 */
using System.Collections.Generic;
using Lannono.UI.Base;
using Lannono.View.Fight;
using UnityEngine;
using UnityEngine.UI;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Target;

namespace Lannono.UI.Target
{
    public class MainQuestWidget : TabWidget<MainQuestWidget>
    {
        private Transform _content;
        private Transform _questDesc;
        private MainQuestItem _curItem;
        private int _curQuestKey;
        private int _curTab;
        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>()
            {
                (int)Proto.CS.SSPacketID.ID_SS2CL_GAME_START_NTF,
                (int)Proto.CS.SSPacketID.ID_SS2CL_GAME_PROGRESS_REBIND_FIELDS_NTF,
                (int)Proto.CS.SSPacketID.ID_SS2CL_GAME_ADD_QUEST_NTF,
                (int)Proto.CS.SSPacketID.ID_SS2CL_GAME_REMOVE_QUEST_NTF,
                (int)Proto.CS.SSPacketID.ID_SS2CL_GAME_CHANGE_QUEST_STATE_NTF,
                (int)Proto.CS.SSPacketID.ID_SS2CL_GAME_COMMIT_QUEST_REQ,
                (int)Proto.CS.SSPacketID.ID_SS2CL_GAME_ADD_QUEST_COND_VAL_NTF,
                (int)Proto.CS.SSPacketID.ID_SS2CL_GAME_REMOVE_QUEST_COND_VAL_NTF,
                (int)Proto.CS.SSPacketID.ID_SS2CL_GAME_UPDATE_QUEST_COND_VAL_NTF,
                (int)Proto.CS.SSPacketID.ID_SS2CL_GAME_UPDATE_QUEST_CUR_TRIGGER_INDEX_NTF,
            });
        }
        public override void Awake()
        {
            _content = transform.Find("questList/content");
            _questDesc = transform.Find("questDesc");
            string name = "ui_questwidget_detailedinformation_title_color";
            // Every section title is its localized label passed as the single argument of the same
            // format entry, so all four share one style.
            Utils.FindComponent<Text>(_questDesc, "questTarget/title").text = string.Format(Language.GetStr(name), Language.GetStr("ui_target_questtarget"));
            Utils.FindComponent<Text>(_questDesc, "questDifficulty/title").text = string.Format(Language.GetStr(name), Language.GetStr("ui_target_questdifficulty"));
            Utils.FindComponent<Text>(_questDesc, "questDesc/title").text = string.Format(Language.GetStr(name),Language.GetStr("ui_target_questdesc"));
            Utils.FindComponent<Text>(_questDesc, "questReward/title").text = string.Format(Language.GetStr(name), Language.GetStr("ui_target_questreward"));
        }
        protected override void OnGetTitles(List<string> titles)
        {
            titles.Add(Language.GetStr("ui_target_main"));
            titles.Add(Language.GetStr("ui_target_branch"));
            titles.Add(Language.GetStr("ui_target_daily"));
            titles.Add(Language.GetStr("ui_target_active"));
            titles.Add(Language.GetStr("ui_target_guide"));
        }
        protected override string SetItemNochoiceTextColor()
        {
            return ("ui_main_questWidget_noChoice_color");
        }
        protected override string SetItemChoiceTextColor()
        {
            return ("ui_main_questWidget_Choice_color");
        }
        protected override void OnRefresh()
        {
            base.OnRefresh();
            // Rebuilds the tab already shown and keeps the remembered item, so the selection
            // survives quest notifications.
            OnTabChange(true, _curTab);
        }

        protected override void OnTabChange(bool isOn, int tabIdx)
        {
            if (isOn)
            {
                // The remembered row only means something within one tab, so it is dropped when
                // the tab index changes.
                if (_curTab != tabIdx)
                {
                    _curItem = null;
                }
                _curTab = tabIdx;
                SetDescDefault();
                // Tab indexes start at 0 and are cast as index plus one, so tab 0 gives quest type
                // value 1 and tab 4 gives value 5. The title order in OnGetTitles must follow the
                // same order.
                InitQuestTab((Proto.CS.QuestType)(tabIdx + 1));
            }
        }

        private void InitQuestTab(Proto.CS.QuestType qc)
        {
            // The dictionary keys are the quest keys that a row records on click and that the
            // rebuild matches against.
            Dictionary<int, Lannono.Logic.Target.Quest> quests = global::Helper.MainRole.Quests.Get(qc, true).Gets();
            // Read before the rows are destroyed; it decides between restoring a selection and
            // selecting the first row.
            bool hasCur = _curItem != null;
            Utils.DestroyChilds(_content);
            bool isSelect = false;
            MainQuestItem firstItem = null;
            MainQuestItem matchItem = null;
            foreach (KeyValuePair<int, Lannono.Logic.Target.Quest> pair in quests)
            {
                int questKey = pair.Key;
                Lannono.Logic.Target.Quest quest = pair.Value;
                MainQuestItem contact = CustomUI.Create<MainQuestItem>("Target/MainQuestItem");
                Utils.SetParent(_content, contact.transform);
                contact.gameObject.GetComponent<Toggle>().group = _content.GetComponent<ToggleGroup>();
                contact.Root = _questDesc;
                contact.Quest = quest;
                // questKey is declared inside the loop, so each row's lambda captures and records
                // its own key.
                contact.OnItemClick = item => { _curQuestKey = questKey; CurItem(item); };
                if (firstItem == null)
                {
                    firstItem = contact;
                }
                // Several rows cannot match because the dictionary keys are unique.
                if (hasCur && questKey == _curQuestKey)
                {
                    matchItem = contact;
                }
                // With nothing remembered, only the first row built is switched on.
                if (!isSelect && !hasCur)
                {
                    isSelect = true;
                    contact.gameObject.GetComponent<Toggle>().isOn = true;
                }
            }
            // This re-selects the rebuilt row of the remembered quest, or the first row when that
            // quest is gone.
            if (!isSelect && hasCur)
            {
                // Drops the reference to the destroyed row before a rebuilt row is switched on.
                // With no quests in the tab, target is null and nothing is selected.
                _curItem = null;
                MainQuestItem target = matchItem != null ? matchItem : firstItem;
                if (target != null)
                {
                    target.gameObject.GetComponent<Toggle>().isOn = true;
                }
            }
        }

        private void CurItem(MainQuestItem item)
        {
            _curItem = item;
        }

        /// <summary>
        /// Empties every description section and hides the goto button, so a tab with no quests
        /// leaves a blank panel.
        /// </summary>
        private void SetDescDefault()
        {
            Utils.DestroyChilds(_questDesc.Find("questTarget/desc"));
            Utils.DestroyChilds(_questDesc.Find("questDifficulty/desc"));
            Utils.FindComponent<Text>(_questDesc, ("questDesc/desc")).text = "";
            Utils.DestroyChilds(_questDesc.Find("questReward/rewardList/Grid"));
            _questDesc.Find("goto").gameObject.SetActive(false);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Releases the remembered row so the destroyed widget holds no reference to it.
            _curItem = null;
        }
    }
}
