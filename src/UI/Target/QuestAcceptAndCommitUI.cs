/*
 * A quest accept or commit popup with a six-second countdown. Each frame, Update lowers the timer
 * and writes the rounded seconds left into the Time text. At zero it invokes the quest button's
 * click handlers; before that it closes the popup if the main role is farther from the NPC than
 * the configured approach distance. ShowDlg stores the quest and NPC and restarts the countdown,
 * and the close button or the main role's death also closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Lannono.UI.Base;
using Lannono.UI.Scene;
using Lannono.UI.Story;
using Lannono.View.Fight;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using Lannono.Logic.Target;

namespace Lannono.UI.Target
{
    public class QuestAcceptAndCommitUI : Widget<QuestAcceptAndCommitUI>
    {
        public int npcId;

        public int questId;

        QuestData questData { get; set; }

        public override void Awake()
        {
            Utils.FindComponent<Button>(transform, "Quest/close").onClick.AddListener(HideDialog);
            EvtDispatcher.Register((int)Proto.CS.SSPacketID.ID_SS2CL_GAME_FIGHT_ENTITY_FIGHT_DEAD_NTF, MainRoleDead,MainRole.Id);
        }

        protected override void OnRefresh()
        {
            
        }

        private float timer = 6f;
        void Update()
        {
            string dialogWaitTimeStr = "剩余{0}秒";

            timer -= Time.deltaTime;

            Text duration = Utils.FindComponent<Text>(transform, "Quest/Time");
            if (duration)
            {
                // The value is rounded rather than truncated: 2.4 seconds left shows 2 and 2.6
                // shows 3.
                duration.text = string.Format(dialogWaitTimeStr, Mathf.RoundToInt(timer));
            }

            

            if (timer <= 0f)
            {
                // The timer is not reset here, so the click handlers are invoked again on each
                // frame while the popup stays open.
                transform.Find("Quest/Button").GetComponent<Button>().onClick.Invoke();
            }
            else
            {
                // NPC ids 0 and 1 skip the distance check, so the popup stays until the countdown
                // ends or it is closed.
                if ((npcId == 1) || (npcId == 0))
                {
                    return;
                }
                else
                {
                    if (Vector3.Distance(Lannono.View.Fight.Scene.Instance.GetNPC(npcId).transform.position, Lannono.View.Fight.Scene.Instance.MainRole.transform.position) > MiscHash.GetUnit("npc_approached_distance").value)
                    {
                        HideDialog();
                    }
                }
            }
        }

        public void ShowDlg(int _questId,int npcId)
        {
            questId = _questId;
            // Each showing restarts the countdown at the full six seconds.
            timer = 6f;
            this.npcId = npcId;
        }


        void AcceptQuest()
        {
            HideDialog();
        }

        void CommitQuest()
        {
            HideDialog();
        }

        void HideDialog()
        {
            PopLayoutMyself();
        }

        void MainRoleDead(object param)
        {
            HideDialog();
        }

        void OnEnable()
        {
            Debug.Log("test");
        }
    }
}
