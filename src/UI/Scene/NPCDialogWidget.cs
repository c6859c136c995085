/*
 * Fills an NPC's dialog with option buttons and routes their clicks. InitButtons first offers the
 * quests this NPC hands out or takes back. Only when none match does it add buttons from the NPC's
 * npc_types, followed by the base dialog's own buttons. Each button is a toggle prefab carrying an
 * EvtType tag and an int value. NPCButtonClick closes this dialog with PopLayout, then opens the
 * view the tag selects (shop, playing, quest, transfer, guild revenue or repair) or sends the
 * leave request.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic;
using Lannono.Logic.Target;
using Lannono.Proto.Com;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Culture.Item;
using Lannono.UI.Playing;
using Lannono.UI.Playing.Instance;
using Lannono.UI.Story;
using Lannono.UI.Target;
using Lannono.UI.Trade;
using UnityEngine;
using UnityEngine.UI;
using Lannono.UI.Social.Guild;
using Quest = Lannono.Logic.Target.Quest;
using QuestState = Lannono.Proto.CS.QuestState;

namespace Lannono.UI.Scene
{
    public class NPCDialogWidget : DialogWidget<NPCDialogWidget>
    {
        public override void Awake()
        {
            base.Awake();
            var _cd = this.transform.Find("dialoginfo/countdown");
            // Hidden after base.Awake, so NPC dialogs show no countdown.
            _cd.gameObject.SetActive(false);
        }

        protected override void InitButtons()
        {
            bool isQuest = false;
            // 遍历获得任务
            foreach (var quest in Helper.MainRole.Quests.GetQuests())
            {
                // A quest matches when this NPC accepts it and it is in Accept state, or when this
                // NPC takes it in and it is in Submit state. Because of the else-if, each quest
                // gets at most one button.
                if (quest.QuestData.accept_npc == _npc.id
                    && quest.QuestInfo.cur_state == (int)QuestState.Accept)
                {
                    InitQuestButton(quest);
                    isQuest = true;
                }
                else if (quest.QuestData.pay_npc == _npc.id
                    && quest.QuestInfo.cur_state == (int)QuestState.Submit)
                {
                    InitQuestButton(quest);
                    isQuest = true;
                }

            }
            // Any quest button replaces the function buttons and the base buttons entirely.
            if (!isQuest)
            {
                InitFunctionButton();
                base.InitButtons();
            }
        }

        private void InitFunctionButton()
        {
            // Each npc_types entry adds at most one button. What val means depends on the type: a
            // playing id, a shop id, a portal id, or nothing. Types not listed in the switch add
            // nothing.
            foreach (var type in _npc.npc_types)
            {
                var npcType = (NPCType)type.type;
                switch (npcType)
                {
                    case NPCType.NPCPlaying:
                        var playingData = PlayingHash.GetUnit(type.val);
                        InitButton(Language.GetStr(playingData.name),
                            EvtType.DialogPlaying, type.val);
                        break;
                    case NPCType.NPCShop:
                        // 传入的值应该是商店ID
                        InitButton("dialog_" + type.val,
                            EvtType.DialogOpenShop, type.val);
                        break;
                    case NPCType.NPCTransfer:
                        var portalData = Portals.GetUnit(type.val);
                        InitButton(Language.GetStr(portalData.name),
                            EvtType.DialogTransfer, type.val);
                        break;
                    case NPCType.NPCLeave:
                        InitButton("dialog_3", EvtType.PlayingLeave, type.val);
                        break;
                    case NPCType.NPCGuildRevenue:
                        // Requests guild data when the button is built, before the player can open
                        // the revenue view.
                        MainRole.Guild.GetGuildReq();
                        InitButton("查看税收", EvtType.DialogGuildRevenue);
                        break;
                    case NPCType.NPCEquipDurable:
                        InitButton("ui_bag_equip_durable", EvtType.DialogEquipDurable);
                        break;
                    case NPCType.NPCNormal:
                        break;
                }
            }
        }

        private void InitQuestButton(Quest quest)
        {
            // The quest name passes through Language.GetStr in InitButton like every other label.
            InitButton(quest.QuestData.name, EvtType.DialogQuest, quest.QuestData.id);
        }

        private GameObject InitButton(string buttonDesc, EvtType buttonValue, int dialogValue = 1)
        {
            // Instantiates _tabPath and parents it to _buttons. dialogValue defaults to 1 for
            // buttons whose action needs no id.
            var button = ResourceMgr.Instantiate(_tabPath);
            Utils.FindComponent<Text>(button.transform, "Text").text = Language.GetStr(buttonDesc);
            // The listener ignores isOn, so any value change of the toggle runs the action.
            button.GetComponent<Toggle>().onValueChanged.AddListener((bool isOn) =>
            {
                NPCButtonClick(buttonValue, dialogValue);
            });

            Utils.SetParent(_buttons, button.transform);
            return button;
        }

        private void NPCButtonClick(EvtType buttonValue, int dialogValue)
        {
            // Closes this dialog before opening the next one.
            PopLayout();
            // The EvtType values serve only as action tags here; nothing is dispatched.
            switch (buttonValue)
            {
                case EvtType.DialogOpenShop:
                    OpenShopDialog(dialogValue);
                    break;
                case EvtType.DialogPlaying:
                    OpenPlayingDialog(dialogValue);
                    break;
                case EvtType.DialogQuest:
                    OpenQuestDialog(dialogValue);
                    break;
                case EvtType.DialogTransfer:
                    OpenTransferDialog(dialogValue);
                    break;
                case EvtType.PlayingLeave:
                    OpenPlayingLeave();
                    break;
                case EvtType.DialogGuildRevenue:
                    OpenGuildRevenue();
                    break;
                case EvtType.DialogEquipDurable:
                    OpenEquipDurableWidget();
                    break;
            }
        }
        private void OpenShopDialog(int shopID)
        {
            // Opens the shop with a fixed title key and the shop id taken from the NPC entry.
            ShopTopWidget.CreateTopAndWidget<ShopTabWidget>("ui_text_shop","").Init(shopID);
        }

        private void OpenPlayingDialog(int playingID)
        {
            var info = PlayingHash.GetUnit(playingID);

            // At most one count request is sent, even if several conditions have type 1. The
            // dialog opens without waiting for the reply.
            for (int i = 0; i < info.enter_conds.Count; i++)
            {
                // 根据次数查询进入条件
                if (info.enter_conds[i].type == 1)
                {
                    // 访问一次服务器
                    MainRole.Playing.PlayingCountGetReq(playingID);
                    break;
                }
            }

            var widget = DialogWidget<PlayingDialgoWidget>.CreateDialogWidget("Story/DialogWidget");
            widget.SetPlayingDialog(playingID);
        }
        private void OpenQuestDialog(int questID)
        {
            var widget = DialogWidget<QuestDialogWidget>.CreateDialogWidget("Story/DialogWidget");
            widget.ShowQuestDialogWidget(_npc.id, questID);
        }

        private void OpenTransferDialog(int pointID)
        {
            var widget = DialogWidget<TransferDialogWidget>.CreateDialogWidget("Story/DialogWidget");
            widget.ShowPoint(_npc.id, pointID);
        }

        private void OpenPlayingLeave()
        {
            MainRole.Playing.OnPlayingLeaveReq();
        }
        private void OpenGuildRevenue()
        {
            DialogWidget<GuildRevenueDialogWidget>.CreateDialogWidget("Story/DialogWidget").Show();
        }
        /// <summary>
        /// Opens the repair window as soon as one equipped item's durability differs from its base
        /// value, and stops there. If none differ, a "no repair needed" tip is sent through event
        /// ErrorTips.
        /// </summary>
        private void OpenEquipDurableWidget()
        {
            foreach (var equip in Helper.MainRole.EquipBar.GetValues())
            {
                // An equip_id of 0 marks an empty slot, which is skipped.
                if (equip.equip_id != 0)
                {
                    // Compares the durability from GetEquipData with the durability in
                    // EquipSpecInfo for the same item.
                    var data = MainRole.Equips.Get(equip.equip_id).GetEquipData();
                    var info = MainRole.Equips.Get(equip.equip_id, false);
                    if (data.durable != info.EquipSpecInfo.durable)
                    {
                        var widget = Widget<EquipDurableWidget>.Create("");
                        widget.Init();
                        widget.SinkWidget(false);
                        // The widget is moved to the top canvas, and its local z is reset to 0
                        // while x and y are kept.
                        widget.transform.SetParent(UIRoot.GetCanvas(CanvasLevel.Top));
                        widget.transform.localPosition = new Vector3(widget.transform.localPosition.x, widget.transform.localPosition.y, 0);
                        return;
                    }
                }
            }
            EvtDispatcher.Dispatch((int)EvtType.ErrorTips, Language.GetStr("ui_bag_equip_no_need_repair"));

        }

    }

}
