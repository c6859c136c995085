/*
 * Shows the main role's quests, other than active-type ones, in an unlimited scroll view whose
 * rows come from the quest item prefab. OnRefresh clears the container, renews the view and queues
 * one initializer per quest, which binds a new QuestItem to the row it is given. It runs when the
 * widget is enabled and whenever the QuestUpdate event fires. The widget also exposes an
 * ExecuteQuest instance and destroys it, together with the event registration, in OnDestroy.
 */
using System.Collections.Generic;
using Lannono.UI.Base;
using UnityEngine;
using Lannono.UI.Common;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Target;

namespace Lannono.UI.Target
{
    public class Quest : Widget<Quest>
    {
        private List<Lannono.Logic.Target.Quest> _questIdList = new List<Lannono.Logic.Target.Quest>();
        private UnlimitScrollView _unlimitScrollView;

        public ExecuteQuest ExecuteQuest { get; private set; }
        private Transform _container;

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
                (int)Proto.CS.SSPacketID.ID_SS2CL_GAME_CHANGE_SCENE_SCRIPT_AREA_STATE_NTF,
            });
        }

        public override void Awake()
        {
            ExecuteQuest = new ExecuteQuest();
            // Every QuestUpdate event rebuilds the whole list through RefreshQuest.
            Lannono.Base.EvtDispatcher.Register((int)Lannono.Logic.EvtType.QuestUpdate, RefreshQuest);
            _container = transform.Find("VerticalScrollRect/Container");

            _unlimitScrollView = transform.Find("VerticalScrollRect").gameObject.AddComponent<UnlimitScrollView>();
            // The view builds its rows inside the container from the quest item prefab path.
            _unlimitScrollView.Init(_container as RectTransform, "Prefabs/UI/Target/QuestItem", 6);
        }

        protected override void OnRefresh()
        {
            if (_container != null)
                Utils.DestroyChilds(_container);

            _unlimitScrollView.ReNew();

            // Walks the role's quest ids in list order and skips any id whose lookup returns null.
            foreach (var questId in global::Helper.MainRole.Quests.QuestList)
            {
                Lannono.Logic.Target.Quest quest = global::Helper.MainRole.Quests.GetQuestByID(questId);
                if (quest != null && quest.QuestData.type != (int)Proto.CS.QuestType.QUEST_ACTIVE)
                {
                    // quest is declared inside the loop, so each queued initializer binds its own
                    // quest whenever the view creates or reuses a row for it.
                    _unlimitScrollView.AddItem((go) => { InitItem(go, quest); });
                }
            }
        }

        private void InitItem(GameObject go, Lannono.Logic.Target.Quest quest)
        {
            // Wraps the row object in a fresh QuestItem and calls Start directly, so the text and
            // button are set before the row is activated.
            QuestItem item = QuestItem.Creat(go);
            item.Quest = quest;
            item.Start();
            go.SetActive(true);
        }

        private void ShowQuests()
        {
            if (IsActive)
            {
                // Turning the container off and on again makes its components run their disable
                // and enable handling, but only while this widget is active.
                _container.gameObject.SetActive(false);
                _container.gameObject.SetActive(true);
            }
        }

        public override void OnEnable()
        {
            ShowQuests();
            OnRefresh();
        }

        private void RefreshQuest(object obj)
        {
            Debug.LogError("RefreshQuest");

            OnRefresh();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Must mirror the Register call in Awake so the dispatcher no longer calls
            // RefreshQuest on a destroyed widget.
            Lannono.Base.EvtDispatcher.Remove((int)Lannono.Logic.EvtType.QuestUpdate, RefreshQuest);
            ExecuteQuest.OnDestroy();
            ExecuteQuest = null;
        }
    }
}
