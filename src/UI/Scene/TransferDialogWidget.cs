/*
 * NPC dialog for a portal. ShowPoint records the portal id and NPC, copies the portal's dialog
 * into a new DialogData spoken by that NPC and shows it. When the transfer reply button is built,
 * InitButton appends the portal's costs to its label. Clicking that button sends a space transfer
 * request for the NPC and portal and closes the dialog; other replies go to the base dialog.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Story;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Scene
{
    public class TransferDialogWidget : DialogWidget<TransferDialogWidget>
    {
        /// <summary>
        /// Set by ShowPoint, then read both when the transfer button is built and when it is
        /// clicked.
        /// </summary>
        int _pointID;
        protected override GameObject InitButton(DialogOptionsData dialogOption)
        {
            GameObject obj = base.InitButton(dialogOption);

            if (dialogOption.value == (int)ReplyType.Transfer)
            {
                PortalData pd = DataMgr.Wrapper.Portals.GetUnit(_pointID);
                Text text = Utils.FindComponent<Text>(obj.transform, "Text");
                // Tracks whether a cost has been written yet. The first Money or Item cost goes
                // through the ui_playing_consumeitem format, and later ones are appended as
                // name:value. For a Money cost followed by an Item cost, the label gets the
                // formatted money text and its value, then the item name, a colon and its value,
                // with no separator between them.
                bool isFirst = false;
                foreach (var tpv in pd.cost)
                {
                    switch ((GenralType)tpv.type)
                    {
                        case GenralType.Money:
                            if (!isFirst)
                            {
                                // The money language key is "ui_money_" followed by the MoneyType
                                // enum name in lower case.
                                text.text = text.text + string.Format(Language.GetStr("ui_playing_consumeitem"), Language.GetStr("ui_money_" + ((MoneyType)tpv.param).ToString().ToLower())) + tpv.val;
                                isFirst = true;
                            }
                            else
                            {
                                text.text = text.text + Language.GetStr("ui_money_" + ((MoneyType)tpv.param).ToString().ToLower()) + ":" + tpv.val;
                            }
                            break;
                        case GenralType.Item:
                            ItemData item = DataMgr.Wrapper.ItemHash.GetUnit(tpv.param);

                            if (!isFirst)
                            {
                                text.text = text.text + string.Format(Language.GetStr("ui_playing_consumeitem"), item.name) + tpv.val;
                                isFirst = true;
                            }
                            else
                            {
                                text.text = text.text + Language.GetStr(item.name) + ":" + tpv.val;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            return obj;
        }

        public void ShowPoint(int npcID, int pointID)
        {
            _pointID = pointID;
            _npc = DataMgr.Wrapper.NpcHash.GetUnit(npcID);
            PortalData pd = DataMgr.Wrapper.Portals.GetUnit(_pointID);
            DialogData dd = DataMgr.Wrapper.DialogHash.GetUnit(pd.dialog_id);
            // A new DialogData is built so that speaker and npc_id can be set to the given NPC
            // without changing the DialogHash entry.
            _curDialog = new DialogData();
            _curDialog.id = dd.id;
            _curDialog.speaker = npcID;
            _curDialog.content = dd.content;
            _curDialog.npc_id = npcID;

            ShowDialog();
        }

        protected override void OnButtonClick(int buttonValue)
        {
            if (buttonValue == (int)ReplyType.Transfer)
            {
                // The request carries the Id of the scene NPC unit looked up by the NPC data id,
                // not the data id itself.
                Unit npc = Singleton<Logic.Fight.Scene>.Instance.NPC(_npc.id);
                var req = new SpaceTransferReq();
                req.npc_id = npc.Id;
                req.portal_id = _pointID;
                Channel.Send(NtfCode.C2S_SPACE_TRANSFER_REQ, req);
                Close();
            }
            else
            {
                base.OnButtonClick(buttonValue);
            }
        }
    }
}
