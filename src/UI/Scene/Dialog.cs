/*
 * Listens for the NPCTalk event and opens a dialog for the NPC id it carries. If a quest is ready
 * to submit to that NPC, it opens a quest hand-in dialog; otherwise it opens the plain NPC dialog.
 * The handler is registered in the constructor and removed only in the finalizer.
 */
using Lannono.Base;
using Lannono.Logic.Target;
using Lannono.UI.Story;
using Lannono.UI.Base;
using Lannono.UI.Target;
using Lannono.View.Fight;
using Quest = Lannono.Logic.Target.Quest;
using EQuestState = Lannono.Proto.CS.QuestState;

namespace Lannono.UI.Scene
{
    /// <summary>
    /// 跟NPC对话
    /// </summary>
    public class Dialog
    {
        private int _npcID;

        public Dialog()
        {
            EvtDispatcher.Register((int)Logic.EvtType.NPCTalk, NPCTalk);
        }

        private void NPCTalk(object obj)
        {
            _npcID = (int) obj;
            ((Npc)SingletonBehaviour<View.Fight.Scene>.Instance.GetNPC(_npcID)).SetNPCSelected(false);

            if (QuestDialogWidget(_npcID))
            {
                return;
            }
            NormalDialog(_npcID);
        }

        /// <summary>
        /// 任务npc对话
        /// </summary>
        /// <param name="npcID"></param>
        /// <returns></returns>
        private bool QuestDialogWidget(int npcID)
        {
            foreach (var quest in Helper.MainRole.Quests.GetQuests())
            {
                // Returns on the first match in GetQuests order, so only one quest dialog opens
                // even if several quests are due at this NPC.
                if (quest.QuestInfo.cur_state == (int) EQuestState.PrepareSubmit && quest.QuestData.pay_npc == npcID)
                {
                    QuestDialog(quest);
                    return true;
                }
            }
            return false;
        }

        private void QuestDialog(Quest quest)
        {
            DialogWidget<QuestDialogWidget>.CreateDialogWidget("Story/DialogWidget")
                .ShowQuestDialogWidget(_npcID, quest.QuestData.id);
        }

        /// <summary>
        /// 一般NPC对话
        /// </summary>
        /// <param name="npcID"></param>
        private void NormalDialog(int npcID)
        {
            var npcDlg0 = Widget<NPCDialogWidget>.GetWidget();
            // A second talk while an NPC dialog already exists opens nothing.
            if (null == npcDlg0)
            {
                DialogWidget<NPCDialogWidget>.CreateDialogWidget("Story/DialogWidget").SetDialog(npcID);
            }
        }

        ~Dialog()
        {
            // Runs only when the runtime finalizes this object, not at a fixed point in time.
            EvtDispatcher.Remove((int)Logic.EvtType.NPCTalk, NPCTalk);
        }
    }
}
