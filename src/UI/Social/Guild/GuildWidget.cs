/*
 * Entry point for the guild screen. Awake sets the title, subscribes to the guild info reply and
 * then requests it. The reply decides which screen replaces this one.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Culture.Skill;
using UnityEngine;

namespace Lannono.UI.Social.Guild
{
    using Lannono.UI.Base;

    public class GuildWidget : Widget<GuildWidget>
    {
        public override void Awake()
        {
            var titleText = Utils.FindComponent<UnityEngine.UI.Text>(transform, "Title");
            titleText.text = DataMgr.Wrapper.Language.GetStr("ui_text_guild");
            // Registered before the request is sent, so the handler is already in place when the
            // reply arrives.
            Channel.Register((int)Cmd.S2CGetGuildION, ShowGuildWidget);
            
            MainRole.Guild.GetGuildReq();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            Channel.Remove((int)Cmd.S2CGetGuildION, ShowGuildWidget);
        }

        void ShowGuildWidget(Herm.MsgBody mb, int extId)
        {
            PopLayout();
            // An ErrAlreadyInGuild error code opens the guild list. Any other code, including
            // success, opens the tabbed guild window.
            if (mb.err_code == (int)Proto.CS.CSErr.ErrAlreadyInGuild)
            {
                Common.GoldTopWidget.CreateTopAndWidget<GuildListWidget>("ui_text_guild");
            }
            else
            {
                Common.GoldAndGuildMoneyTopWidget.CreateTopAndWidget<GuildTabWidget>("ui_text_guild", "Common/LeftTabWidget");
            }
        }
    }
}
