/*
 * Pop-up menu of appointment actions for one guild member. SetMenu stores the member and shows the
 * menu. AddButton chooses which office options to list from the viewer's and the member's current
 * offices. ChangeOffice checks the guild level's configured office limit before sending the
 * appointment request.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Net;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Common;
using UnityEngine;

namespace Lannono.UI.Social.Guild
{
    using Lannono.UI.Base;
    using UnityEngine;
    using UnityEngine.UI;

    public class OfficeMenuList : MenuListWidget<OfficeMenuList>
    {
        Hades.Proto.Com.GuildMemberInfo _member;
        public void SetMenu(Hades.Proto.Com.GuildMemberInfo member)
        {
            // Stored before ShowMenu because AddButton and ChangeOffice both read _member.
            _member = member;
            ShowMenu();
        }

        protected override void AddButton()
        {
            // Only a chairman sees the transfer and vice-chairman options. The elder and member
            // options depend only on the member's current office.
            if (MainRole.Guild.GetMyInfo().official == (int)GuildOfficial.Chairman)
            {
                
                Add("ui_guild_setchairman", () =>
                {
                    ChangeOffice(GuildOfficial.Chairman);
                });
            }
            if (_member.official != (int) GuildOfficial.ViceChairman && MainRole.Guild.GetMyInfo().official == (int)GuildOfficial.Chairman)
            {
                
                Add("ui_guild_setvchairman", () =>
                {
                    ChangeOffice(GuildOfficial.ViceChairman);
                });
            }
            if (_member.official != (int)GuildOfficial.Elder)
            {
                
                Add("ui_guild_setelder", () =>
                {
                    ChangeOffice(GuildOfficial.Elder);
                });
            }
            if (_member.official != (int)GuildOfficial.Member)
            {
                
                Add("ui_guild_setmember", () =>
                {
                    ChangeOffice(GuildOfficial.Member);
                });
            }
            
        }

        void ChangeOffice(GuildOfficial officeType)
        {
            Hades.Proto.FM.GuildData guildData = GuildHash.GetUnit(MainRole.Guild.GuildInfo.level);

            // Stays -1 when the guild level's table has no entry for this office type.
            int max = -1;
            for (int i = 0; i < guildData.offices.Count; i++)
            {
                if (guildData.offices[i].type == (int) officeType)
                {
                    max = guildData.offices[i].val;
                    break;
                }
            }

            // Member needs no slot. Other offices go ahead only when the configured val is
            // positive: an Elder entry with val 3 sends the request, while val 0 or no entry shows
            // the office-full prompt.
            if (officeType == GuildOfficial.Member || max > 0)
            {
                MainRole.Guild.GuildOfficeAppointReq(_member.id, (int) officeType);
            }
            else
            {
                PromptBoxMgr.Open(Language.GetStr("ui_guild_officefull"), 1);
            }
        }
    }
}
