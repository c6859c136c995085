/*
 * One row in the daily goals list. Init shows the quest name and the activity points it gives;
 * ResetQuestInfo looks up the player's quest with that id and shows progress as current over
 * target from the first condition. Start sets fixed labels, begins in the not-finished look and
 * draws progress once. The finished marker is shown once the first condition's count reaches its
 * target.
 */
using UnityEngine;
using UnityEngine.UI;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic;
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
using Lannono.UI.Login;
using Lannono.UI.Scene;
using Lannono.View;
using Lannono.View.Fight;


namespace Lannono.UI.Playing.Instance
{
    class DailyGoalsTabWidget : Widget<DailyGoalsTabWidget>
    {
        private Text _name;
        private Text _countLimitText;
        private Text _countNumText;
        private Text _activeLimitText;
        private Text _activeNumText;

        private Transform _complete;
        private Transform _finish;

        /// <summary>
        /// Static quest config row; Init must set it before Start or ResetQuestInfo, which both
        /// read its id.
        /// </summary>
        private QuestData _curQuestData;

        public override void Awake()
        {
            _name = Utils.FindComponent<Text>(transform, "name");
            _countLimitText = Utils.FindComponent<Text>(transform, "count");
            _countNumText = Utils.FindComponent<Text>(transform, "count/Text");

            _activeLimitText = Utils.FindComponent<Text>(transform, "activeNum");
            _activeNumText = Utils.FindComponent<Text>(transform, "activeNum/Text");

            _complete = transform.Find("complete");
            _finish = transform.Find("finish");
        }

        public override void Start()
        {
            base.Start();

            _countLimitText.text = "次数";
            _activeLimitText.text = "活跃";

            // Every row starts in the not-finished look; only ResetQuestInfo switches it.
            _complete.gameObject.SetActive(true);
            _finish.gameObject.SetActive(false);

            ResetQuestInfo();
        }
        
        public void Init(QuestData questData)
        {
            _curQuestData = questData;
            // exp is the activity reward shown on the row.
            _activeNumText.text = _curQuestData.exp.ToString();
            _name.text = _curQuestData.name;
        }

        public void ResetQuestInfo()
        {
            Quest tempQuest = Helper.MainRole.Quests.GetQuestByID(_curQuestData.id);
            if (tempQuest != null)
            {
                // Only the first condition is shown: 2 done of a target of 5 reads "2/5". A quest
                // the player does not have leaves the text unchanged.
                _countNumText.text = string.Format("{0}/{1}", tempQuest.QuestInfo.conds[0].cumulative_val, _curQuestData.complete_conds[0].val);
            }

            // Switches to the finished look once the count meets the target; this method never
            // switches back.
            if (tempQuest != null && tempQuest.QuestInfo.conds[0].cumulative_val >= _curQuestData.complete_conds[0].val)
            {
                _complete.gameObject.SetActive(false);
                _finish.gameObject.SetActive(true);
            }
        }

    }
}
