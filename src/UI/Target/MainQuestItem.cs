/*
 * Shows one quest as a toggle entry. When the toggle is switched on, it fills the detail panels
 * under Root with that quest's progress lines, description, rewards and a go button. Start wires
 * the toggle, sets the label and the completed mark, then runs InitUI for the toggle's current
 * state. The go button closes the quest widget and passes the quest to the ExecuteQuest held by
 * the left tab widget. Quest, Root and OnItemClick must be set before Start runs.
 */
using System;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Target;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using Lannono.View.Fight;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Target
{
    public class MainQuestItem : CustomUI
    {
        public Logic.Target.Quest Quest { get; set; }
        /// <summary>
        /// Invoked at the end of InitUI each time the toggle turns on; there is no null check, so
        /// it must be assigned.
        /// </summary>
        public Action<MainQuestItem> OnItemClick;
        /// <summary>
        /// Parent of the detail panels; each item that turns on rebuilds their children, so the
        /// item toggled last owns the display.
        /// </summary>
        public Transform Root { get; set; }
        Transform _gridTrans;


        public override void Start()
        {
            gameObject.GetComponent<Toggle>().onValueChanged.AddListener(InitUI);
            Utils.FindComponent<Text>(transform, "Text").text = Quest.QuestData.name;
            if (Quest.QuestInfo.cur_state == 3)
            {
                transform.Find("compalted").gameObject.SetActive(true);
            }
            InitUI(gameObject.GetComponent<Toggle>().isOn);
        }

        /// <summary>
        /// Registers the item with WidgetHotFixMgr so that its Start gets called.
        /// </summary>
        public MainQuestItem()
        {
            WidgetHotFixMgr.Instance.AddStart(this);
        }


        void InitUI(bool obj)
        {
            // Switching off leaves the panels as they are; the next item switched on overwrites
            // them.
            if (!obj)
            {
                return;
            }
            //进度
            var doneArg = Quest.QuestData.pre_desc;
            // conds[i] is paired with complete_conds[i], so complete_conds needs at least as many
            // entries. Example: pre_desc "Kill {0}" with cumulative_val 2 and val 5 becomes "Kill
            // (2/5)".
            for (int i = 0; i < Quest.QuestInfo.conds.Count; i++)
            {
                var curValStr = Quest.QuestInfo.conds[i].cumulative_val.ToString();
                var fullValStr = Quest.QuestData.complete_conds[i].val.ToString();
                doneArg = doneArg.Replace("{" + i + "}", "(" + curValStr + "/" + fullValStr + ")");
            }
            //再次挑战提示
            if (Quest.IsTempQuest)
            {
                int lvMax = 0;
                // If several level-up conditions exist, the value of the last one wins; with none,
                // lvMax stays 0.
                for (int i = 0; i < Quest.QuestData.accept_conds.Count; i++)
                {
                    if (Quest.QuestData.accept_conds[i].type == EvtDefine.PlayerLevelUp)
                    {
                        lvMax = Quest.QuestData.accept_conds[i].val;
                    }
                }
                // The leading "|" makes the level hint a line of its own after the split below.
                var nextlvquest = "|" + string.Format(Language.GetStr("ui_target_nextlvquest"), lvMax);
                doneArg += nextlvquest;
            } 
            //进度
            var doneTrans = Root.Find("questTarget/desc");
            Utils.DestroyChilds(doneTrans);
            // Each "|"-separated piece becomes its own text object under the cleared desc node.
            var doneSplit = doneArg.Split('|');
            foreach (var item in doneSplit)
            {
                var textobj = ResourceMgr.Instantiate("Prefabs/UI/Playing/Instance/InstanceDescText");
                textobj.GetComponent<Text>().text = item;
                Utils.SetParent(doneTrans, textobj.transform);
            }

            //描述
            var descTrans = Root.Find("questDesc/desc");
            if (descTrans != null)
            {
                descTrans.GetComponent<Text>().text = string.Format(Language.GetStr("ui_questwidget_describe_color"), Language.GetStr(Quest.QuestData.desc));
            }

            //奖励
            _gridTrans = Root.Find("questReward/rewardList/Grid");
            Utils.DestroyChilds(_gridTrans);
            if (Quest.QuestData.exp > 0)
            {
                InstantiateItemUI(Quest.QuestData.exp, (int)MoneyType.MoneyTypeExp);
            }

            foreach (var item in Quest.QuestData.reward_moneys)
            {
                InstantiateItemUI(item.val, item.type);
            }

            foreach (var item in Quest.QuestData.items)
            {
                if (item.val > 0)
                {

                    // Shows only items for the role's class or for the universal class; here param
                    // is the item id and val the count.
                    if (item.type - Helper.MainRole.RoleInfo.classes == 0 || item.type == (int)MiscHash.GetUnit("universalClasses").value)
                    {
                        InstantiateItemUI(item.val, item.param);
                    }
                }
            }

            //前往
            var gotoTrans = Root.Find("goto");
            gotoTrans.gameObject.SetActive(true);
            // Listeners are removed before adding, so repeated toggles don't stack click handlers.
            gotoTrans.GetComponent<Button>().onClick.RemoveAllListeners();
            gotoTrans.GetComponent<Button>().onClick.AddListener(GotoExecuteQuest);
            gotoTrans.FindComponent<Text>("Text").text = Language.GetStr("ui_target_questauto");
            OnItemClick.Invoke(this);
        }

        void GotoExecuteQuest()
        {
            var widget = Widget<MainQuestWidget>.GetWidget();
            widget.PopLayout();
            WidgetMgr.GetPanelControl<Scene.LeftTabWidget>().QuestWidget.ExecuteQuest.GotoExecuteQuest(Quest);
        }

        void InstantiateItemUI(int count, int itemId)
        {
            // An id of 0 adds no grid.
            if (itemId == 0)
            {
                return;
            }
            var itemGrid = Widget<AwardItemGrid>.Create("Culture/Item/BagGridWidget");
            Utils.SetParent(_gridTrans,itemGrid.transform);
            itemGrid.Id = (ulong)itemId;
            itemGrid.Count = count;
        }
    }


}
