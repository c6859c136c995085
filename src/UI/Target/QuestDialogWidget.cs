/*
 * Runs an NPC quest conversation on top of the countdown dialog base. ShowQuestDialogWidget
 * chooses the accept, pending or commit dialog entry from the quest's state and sets an end action
 * that accepts or commits the quest and closes, then shows the dialog. Each countdown expiry shows
 * the dialog again while the entry has a next_id, once the role meets the auto-quest level; on the
 * last entry it turns on automatic questing and runs the end action. Ending shows the reward panel
 * except for pending quests. The widget closes when the role dies or, on a click or countdown
 * tick, is out of NPC range.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Lannono.Logic;
using Lannono.Logic.Target;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.UI.Base;
using Lannono.Base;
using Lannono.UI.Scene;
using Lannono.UI.Story;
using Lannono.UI.Culture.Item;
using Lannono.View.Fight;
using Lannono.Proto.FM;

namespace Lannono.UI.Target
{
    public class QuestDialogWidget : CountdownDialogWidget<QuestDialogWidget>
    {
        private Lannono.Logic.Target.Quest _quest;
        private Transform _awards;
        private Text _questTitle;
        private Transform _questZone;
        private Transform _questEndButton;

        public override void Awake()
        {
            base.Awake();

            // The prefab is instantiated and parented under this widget; the cached transforms all
            // point into that copy.
            GameObject go = ResourceMgr.Instantiate("Prefabs/UI/Target/QuestDialogWidget");
            _questZone = go.transform.Find("panel/questZone");
            _awards = go.transform.Find("panel/questZone/awardlist/awardlist");
            _questTitle = go.transform.Find("panel/questtitle/title").GetComponent<Text>();
            _questEndButton = go.transform.Find("panel/questEnd");

            Utils.SetParent(transform, go.transform);

            // The reward zone stays hidden until EndDialog calls ShowAwards.
            _questZone.gameObject.SetActive(false);

            // Each cycle lasts five ticks, and clearing the lock that the base set starts the
            // countdown as soon as Awake finishes.
            _dialogWaitTime = 5f;
            _lock = false;
            EvtDispatcher.Register((int)Proto.CS.SSPacketID.ID_SS2CL_GAME_FIGHT_ENTITY_FIGHT_DEAD_NTF, OnFightDie, MainRole.Id);

            // Any guide widget already on the top canvas is destroyed before the quest dialog is
            // shown.
            Transform widget = UIRoot.GetCanvas(CanvasLevel.Top).Find("GuideWidget(Clone)");
            if (widget != null)
            {
                WidgetHotFixMgr.Instance.Destroy(widget.gameObject);
            }
        }

        private void OnFightDie(object obj)
        {

            PopLayoutMyself();
        }

        public override void OnDestroy()
        {
            // Removed before base.OnDestroy, with the same arguments as the Register call in
            // Awake.
            EvtDispatcher.Remove((int)Proto.CS.SSPacketID.ID_SS2CL_GAME_FIGHT_ENTITY_FIGHT_DEAD_NTF, OnFightDie, MainRole.Id);
            base.OnDestroy();
        }

        public void ShowQuestDialogWidget(int npcID, int questID)
        {
            _quest = global::Helper.MainRole.Quests.GetQuestByID(questID);
            // The dialog ids are stored as strings and parsed, so a non-numeric id throws. A
            // pending quest leaves _endDialog as whatever an earlier call set, and any other state
            // also leaves _curDialog unchanged.
            switch ((QuestState)_quest.QuestInfo.cur_state)
            {
                case QuestState.QST_ACCEPTABLE:
                    _curDialog = DataMgr.Wrapper.DialogHash.GetUnit(int.Parse(_quest.QuestData.accept_dialog_id));
                    _endDialog = () =>
                    {
                        _quest.AcceptQuest();
                        Close();
                    };
                    break;
                case QuestState.QST_PENDING:
                    _curDialog = DataMgr.Wrapper.DialogHash.GetUnit(int.Parse(_quest.QuestData.pending_dialog_id));
                    break;
                case QuestState.QST_COMPLETED:
                    _curDialog = DataMgr.Wrapper.DialogHash.GetUnit(int.Parse(_quest.QuestData.commit_dialog_id));
                    _endDialog = () =>
                    {
                        _quest.CommitQuest();
                        Close();
                    };
                    break;
                default:
                    break;
            }


            _npc = DataMgr.Wrapper.NpcHash.GetUnit(npcID);

            ShowDialog();
        }

        protected override void TimeUP()
        {
            // Below the AutoQuestLevel value nothing happens on expiry, so the dialog waits for a
            // click; the base countdown still reloads _timer afterwards.
            int minLv = MiscHash.GetUnit("AutoQuestLevel").value;
            if (global::Helper.MainRole.RoleInfo.level >= minLv)
            {
                base.TimeUP();
                GameObject go = GameObject.Find("GuideWidget(Clone)");
                if (go != null)
                {
                    GameObject.Destroy(go);
                }

                // A nonzero next_id means more lines follow. On the last line the role is switched
                // to automatic questing before the end action runs.
                if (_curDialog.next_id != 0)
                {
                    ShowDialog();
                }
                else 
                {
                   //当前任务完成给玩家托管属性
                   global::Helper.MainRole.Quests.AutoQuest = true;
                   global::Helper.MainRole.Quests.Executing = true;
                   _endDialog();   
                }

            }
           
        }

        protected override void CountingDown()
        {
            // Entries without an NPC skip the range check.
            if (_curDialog.npc_id == 0)
            {
                return;
            }

            // Moving beyond the npc_approached_distance value from the entry's NPC closes the
            // widget during the countdown.
            if (Vector3.Distance(Lannono.View.Fight.Scene.Instance.GetNPC(_curDialog.npc_id).transform.position, Lannono.View.Fight.Scene.Instance.MainRole.transform.position) > MiscHash.GetUnit("npc_approached_distance").value)
            {
                PopLayoutMyself();
            }
        }

        protected override void ShowDialog()
        {
            // Every line shown restarts the countdown from _dialogWaitTime.
            _timer = _dialogWaitTime;
            ShowQuestTitle();
            // On the last line the ordinary buttons are destroyed and _buttons is pointed at the
            // quest end panel before the base shows the dialog.
            if (_curDialog.next_id == 0)
            {
                Utils.DestroyChilds(_buttons);
                _buttons = _questEndButton;
            }
            base.ShowDialog();
        }

        private void ShowQuestTitle()
        {
            string title = "";
            switch (_quest.QuestData.type)
            {
                case (int)QuestType.QUEST_MAIN:
                    title = "text_renwu_zhu";
                    break;
                case (int)QuestType.QUEST_BRANCH:
                    title = "text_renwu_zhi";
                    break;
                case (int)QuestType.QUEST_DAILY:
                    title = "text_renwu_ri";
                    break;
            }
            string objColor = "";
            // Only main quests get the orange color entry; branch, daily and any other type use
            // green.
            if (title == "text_renwu_zhu")
            {
                objColor = "ui_font_color_Orange";
            }
            else 
            {
                objColor = "ui_font_color_Green";
            }
            // Produces the colored type label followed directly by the localized quest name.
            string title_one = "{0}{1}";
            string title_two = string.Format(Language.GetStr(objColor),Language.GetStr(title));
            _questTitle.text = string.Format(title_one, title_two, Language.GetStr(_quest.QuestData.name));
        }

        private void ShowAwards()
        {
            _questZone.gameObject.SetActive(true);
            InitAwardItem();
        }

        private void InitAwardItem()
        {
            Utils.DestroyChilds(_awards);
            // Experience is added only when positive, as a grid with item id 99 and the exp amount
            // as its count.
            if (_quest.QuestData.exp > 0)
            {
                InstantiateItem(_quest.QuestData.exp, 99);
            }
            foreach (TypeVal val in _quest.QuestData.reward_moneys)
            {
                InstantiateItem(val.val, val.type);
            }

            foreach (Proto.Com.TypeParamVal val in _quest.QuestData.items)
            {
                if (val.val > 0)
                {
                    // An item is shown only when its count is positive and its type equals the
                    // role's class or the universalClasses value from the misc table.
                    if ((val.type - global::Helper.MainRole.RoleInfo.classes) == 0 || val.type == MiscHash.GetUnit("universalClasses").value)
                    {
                        InstantiateItem(val.val, val.param);
                    }
                }
            }

            Utils.FindComponent<Text>(_questZone, "text").text = Language.GetStr("ui_target_questreward");
        }

        /// <summary>
        /// 实例化物体方法
        /// </summary>
        /// <param name="count"></param>
        private void InstantiateItem(int count, int itemId)
        {
            // An id of zero adds no grid.
            if (itemId == 0)
            {
                return;
            }
            AwardItemGrid itemGrid = Widget<AwardItemGrid>.Create("Culture/Item/BagGridWidget");
            itemGrid.OnClickEvent = OnAwardClick;
            Utils.SetParent(_awards, itemGrid.transform);
            itemGrid.Id = (ulong)itemId;
            itemGrid.Count = count;
        }

        private void OnAwardClick(AwardItemGrid aig)
        {
        }

        private void OnAwardTipClose(object obj)
        {
        }

        protected override void EndDialog()
        {
            base.EndDialog();
            // Pending quests end without the award panel; every other state opens it after the
            // base ending.
            if (_quest.QuestInfo.cur_state != (int)QuestState.QST_PENDING)
            {
                ShowAwards();
            }
        }

        protected override void OnButtonClick(int buttonValue)
        {
            // The range check comes first: out of range, any click only closes the widget.
            if (Vector3.Distance(Lannono.View.Fight.Scene.Instance.GetNPC(_npc.id).transform.position, Lannono.View.Fight.Scene.Instance.MainRole.transform.position) > MiscHash.GetUnit("npc_approached_distance").value)
            {
                PopLayoutMyself();
            }
            else
            {
                switch ((EvtType)buttonValue)
                {
                    // DialogAccept only shows the dialog again. QuestAccept and QuestCommit run
                    // the end action chosen for the quest's state. DialogCancel closes this widget
                    // and opens the plain NPC dialog for the same NPC.
                    case EvtType.DialogAccept:
                        ShowDialog();
                        break;
                    case EvtType.QuestAccept:
                    case EvtType.QuestCommit:
                        _endDialog();
                        break;
                    case EvtType.DialogCancel:
                        Close();
                        DialogWidget<NPCDialogWidget>.CreateDialogWidget("Story/DialogWidget").SetDialog(_npc.id);
                        break;
                    default:
                        // Any other button value is treated as a branch choice.
                        Branch(buttonValue);
                        break;
                }
            }
        }

        private void Branch(int questBranch)
        {
            // The end action runs before the NPC talk event carries the NPC id and the chosen
            // branch value.
            _endDialog();
            Lannono.Logic.Target.QuestHash.SendEvtNtf(EvtType.NPCTalk, _npc.id, questBranch);
        }
    }
}
