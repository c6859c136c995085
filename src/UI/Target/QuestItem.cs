/*
 * Fills one quest row's text and button from its Quest. Start builds a colored type tag, the
 * localized name, a next-level note for temporary quests, and a completed line and background for
 * completed quests. It then adds the prefix description and replaces each {i} placeholder with
 * (current/target) and each pipe with a line break. The button commits or shows a guide for guide
 * quests and passes other quests to the left tab widget's quest execution. It does nothing while
 * the role's Playing.InPlaying flag is set.
 */
using UnityEngine;
using UnityEngine.UI;
using Lannono.UI.Base;
using Lannono.Base;
using Lannono.UI.Scene;
using Lannono.UI.Story;
using Lannono.UI.Culture.Item;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.Logic.Target;
using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI.Target
{
    class QuestItem : CustomUI
    {

        public Lannono.Logic.Target.Quest Quest { get; set; }

        public static QuestItem Creat(GameObject go)
        {
            var ui = new QuestItem();
            ui.SetGameObject(go);
            return ui;
        }

        public override void Start()
        {
            // Returns early when the row has no live transform, for example after its game object
            // was destroyed.
            if (!transform)
            {
                return;
            }

            // Start runs twice (Quest.InitItem and the widget manager's start): one listener, one walk a click.
            Utils.FindComponent<Button>(transform, "desc/Button").onClick.RemoveListener(GotoExecuteQuest);
            Utils.FindComponent<Button>(transform, "desc/Button").onClick.AddListener(GotoExecuteQuest);

            Text desc = Utils.FindComponent<Text>(transform, ("desc"));

            string text = string.Empty;

            //type
            string typeStr = "";
            int type = Quest.QuestData.type;

            switch (type)
            {
                case (int)QuestType.QUEST_MAIN:
                    typeStr = "text_renwu_zhu";
                    break;
                case (int)QuestType.QUEST_BRANCH:
                    typeStr = "text_renwu_zhi";
                    break;
                case (int)QuestType.QUEST_DAILY:
                    typeStr = "text_renwu_ri";
                    break;
                case (int)QuestType.QUEST_GUIDE:
                    typeStr = "text_renwu_yin";
                    break;
            }

            string nameColorStr = "";
            if (typeStr == "text_renwu_zhu")
            {
                nameColorStr = "ui_font_color_Orange";
            }
            else
            {
                nameColorStr = "ui_font_color_Green";
            }
            // The localized color entry is used as a format wrapping the localized type label;
            // types outside the four cases get no type key.
            text += string.Format(Language.GetStr(nameColorStr), Language.GetStr(typeStr));

            //name
            text += Language.GetStr(Quest.QuestData.name);

            if (Quest.IsTempQuest)
            {
                int lv = 0;

                // The last level-up accept condition wins; with none, the note shows level 0.
                for (int i = 0; i < Quest.QuestData.accept_conds.Count; i++)
                {
                    if (Quest.QuestData.accept_conds[i].type == (int)EvtType.MainRoleLvUp)
                    {
                        lv = Quest.QuestData.accept_conds[i].val;
                    }
                }
                string tempStr = string.Format(Language.GetStr("ui_target_nextlvquest"), lv);

                text += tempStr;
            }

            text += "\n";
            // Only complete_conds[0] is read, so the list must not be empty; quests whose first
            // condition is EncourageRec never get the completed line or background.
            if (Quest.QuestData.complete_conds[0].type != (int)EvtType.EncourageRec)
            {
                if (Quest.QuestInfo.cur_state == (int)Proto.CS.QuestState.QST_COMPLETED)
                {
                    // The key is built from the lower-cased state name, so QST_COMPLETED gives
                    // text_renwu_qst_completed.
                    text += Language.GetStr("text_renwu_" + ((QuestState)Quest.QuestInfo.cur_state).ToString().ToLower()) + "\n";
                    transform.GetComponent<Image>().sprite = ResourceMgr.LoadSprite("Target/Quest/completed");
                }
            }
            text += Quest.QuestData.pre_desc;
            for (int i = 0; i < Quest.QuestData.complete_conds.Count; i++)
            {
                string curVal = "0";
                string objVal = "";
                // type is reused: first it holds the condition's target value, then the matched
                // cumulative value.
                type = Quest.QuestData.complete_conds[i].val;

                objVal = type.ToString();

                // A progress entry must match on both type and param. With no match the current
                // value stays 0, and with several matches the last one wins.
                foreach (StateCond state in Quest.QuestInfo.conds)
                {
                    if (state.type == Quest.QuestData.complete_conds[i].type && state.param == Quest.QuestData.complete_conds[i].param)
                    {
                        type = state.cumulative_val;
                        curVal = type.ToString();
                    }
                }

                // Example: condition 0 with target 10 and cumulative value 3 turns {0} into (3/10)
                // anywhere in the text built so far.
                text = text.Replace("{" + i.ToString() + "}", "(" + curVal + "/" + objVal + ")");
            }

            // Pipes in the table text become line breaks only after the placeholders are filled.
            text = text.Replace("|", "\n");
            desc.text = text;
        }

        private void GotoExecuteQuest()
        {
            if (global::Helper.MainRole.Playing.InPlaying)
            {
                return;
            }

            if (Quest.QuestData.type == (int)QuestType.QUEST_GUIDE)
            {
                if (((int)QuestState.QST_COMPLETED) == Quest.QuestInfo.cur_state)//可完成
                {
                    Quest.CommitQuest();
                }
                else
                {
                    GuideQuest();
                }
            }
            else
            {
                Lannono.UI.Scene.LeftTabWidget tabControl = WidgetMgr.GetPanelControl<Lannono.UI.Scene.LeftTabWidget>();
                // Non-guide quests are handed to the ExecuteQuest exposed by the left tab widget's
                // quest widget.
                tabControl.QuestWidget.ExecuteQuest.GotoExecuteQuest(Quest);
            }  
        }

        private void GuideQuest()
        {
            // Scans the quest guide table for this quest's id and uses only the first match; with
            // no match the click does nothing.
            foreach (Hades.Proto.FM.QuestGuideData questGuideData in Hades.DataMgr.Wrapper.QuestGuideData.GetUnits())
            {
                if (questGuideData.id == Quest.QuestData.id)
                {
                    GuideData data = GuideHash.GetUnit(questGuideData.guide_id);
                    // A guide widget already on screen is left in place, so repeated clicks do not
                    // stack guides.
                    if (GameObject.Find("GuideWidget(Clone)") == null)
                    {
                        CustomUI.Create<GuideWidget>("Story/GuideWidget").ShowGuide(data);
                    }
                    
                    break;
                }
            }
        }
    }
}
