/*
 * Opens a dialog that requests the city guild's award list and shows the awards as item grids. The
 * claim button sends the claim request and closes the dialog. Show finds the dialog entry through
 * a misc-configured id. Both the text and the list fall back to the "guild only" message while the
 * player has no guild info or no revenue data.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic;
using Lannono.Logic.Social;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Story;
using UnityEngine;

namespace Lannono.UI.Playing
{
    public class GuildRevenueDialogWidget : DialogWidget<GuildRevenueDialogWidget>
    {
        private Transform _awards;

        public override void Awake()
        {
            base.Awake();
            MainRole.Playing.GetCityGuildAwardListReq();
            // The dialog content comes from its own prefab, and the award container and button
            // anchor are both found inside it.
            GameObject widget = ResourceMgr.Instantiate("Prefabs/UI/Playing/GuildRevenueDialogWidget");
            Utils.SetParent(transform, widget.transform);
            _awards = widget.transform.Find("panel/awardlist/awardlist");
            _buttons = widget.transform.Find("panel/btnPos");
        }

        public void Show()
        {
            // The misc value is the dialog id, so two lookups are needed to reach the dialog
            // entry.
            _curDialog = DialogHash.GetUnit(MiscHash.GetUnit("guild_revenue_dialog_id").value);
            ShowDialog();
        }

        protected override string DialogText()
        {
            if (MainRole.Guild.GuildInfo == null || MainRole.Playing.GuildRevenue == null)
            {
                return Language.GetStr("ui_guild_city_guild_only");
            }
            SocialInfo info = SocialInfoHash.SocialInfo(MainRole.Id);
            // The dialog content is a format string: slot 0 gets the guild name, slot 1 the
            // localized title for the player's official rank.
            return string.Format(_curDialog.content, info.guild_name, Language.GetStr("ui_guild_off_" + MainRole.Guild.GetMyInfo().official));
        }

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            // Message ids this dialog listens for, here the city guild award reply.
            registerCmds.AddRange(new List<int> { (int)Game.PlayingGetCityGuildAward });
        }

        protected override void OnRefresh()
        {
            base.OnRefresh();
            if (MainRole.Playing.GuildRevenue != null)
            {
                // Old grids are cleared first so repeated refreshes do not stack duplicates.
                Utils.DestroyChilds(_awards);
                for (int i = 0; i < MainRole.Playing.GuildRevenue.Count; i++)
                {
                    Culture.Item.AwardItemGrid award = Culture.Item.AwardItemGrid.CreateAwardItemGrid(MainRole.Playing.GuildRevenue[i], "Culture/Item/BagGridWidget");
                    Utils.SetParent(_awards, award.transform);
                }
                return;
            }
            // Without revenue data the description shows the same fallback text as DialogText.
            _desc.text = Language.GetStr("ui_guild_city_guild_only");
        }

        protected override void OnButtonClick(int buttonValue)
        {
            // Button value DialogGuildRevenue claims the rewards and closes the dialog; every button still goes
            // through the base handling.
            if (buttonValue == (int)Logic.EvtType.DialogGuildRevenue)
            {
                MainRole.Playing.GetCityGuildAwardReq();
                Close();
            }
            base.OnButtonClick(buttonValue);
        }
    }
}
