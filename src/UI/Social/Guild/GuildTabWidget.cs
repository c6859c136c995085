/*
 * Guild main window with five tabs. OnGetTitles supplies five localized titles, and OnTabWidgets
 * creates the widget for each TabIdx in the same order: guild info, members, building, rewards and
 * events. Awake also subscribes to the kicked-from-guild event and places a vertical divider
 * behind the tab content. OnDestroy removes that subscription.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Common;

namespace Lannono.UI.Social.Guild
{
    using System.Collections.Generic;
    using Hades.DataMgr.Wrapper;
    using Lannono.UI.Base;
    using Lannono.View;

    public class GuildTabWidget : TabWidget<GuildTabWidget>
    {
        public override void Awake()
        {

            // Paired with the Remove call in OnDestroy, which passes the same command, handler and
            // final argument.
            EvtDispatcher.Register((ushort) Cmd.S2CGuildKicked, OnGuildKickOff, 0);
            UnityEngine.GameObject lineObj = ResourceMgr.Instantiate("Prefabs/UI/Common/leftVerticalLine");
            Utils.SetParent(transform, lineObj.transform);
            // As the first sibling, the divider is drawn before the other children and so sits
            // beneath them.
            lineObj.transform.SetAsFirstSibling();
        }

        void OnGuildKickOff(object obj)
        {
            // Leaves the guild screens first; the kicked notice opens afterwards.
            PopLayout();
            PromptBoxMgr.Open("ui_guild_kickoff", 1);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((ushort) Cmd.S2CGuildKicked, OnGuildKickOff, 0);
        }

        protected override void OnGetTitles(List<string> titles)
        {

            // Order matters: the n-th title labels the n-th TabIdx case in OnTabWidgets.
            titles.Add(Language.GetStr("ui_guild_guildinfo"));
            titles.Add(Language.GetStr("ui_guild_memberbar"));
            titles.Add(Language.GetStr("ui_guild_build"));
            titles.Add(Language.GetStr("ui_guild_reward"));
            titles.Add(Language.GetStr("ui_guild_event"));
        }

        protected override void OnTabWidgets(TabIdx tabIdx, List<MonoBehaviourEx> widgets)
        {
            switch (tabIdx)
            {
                case TabIdx.First:
                    {
                        GuildPanelWidget widget = Widget<GuildPanelWidget>.Create("");
                        widgets.Add(widget);
                    }
                    break;
                case TabIdx.Second:
                {
                    GuildMemberWidget widget = Widget<GuildMemberWidget>.Create("");
                    widgets.Add(widget);
                }
                    break;
                case TabIdx.Third:
                {
                    GuildBuildWidget widget = Widget<GuildBuildWidget>.Create("");
                    widgets.Add(widget);
                }
                    break;
                case TabIdx.Four:
                {
                    GuildAwardWidget widget = Widget<GuildAwardWidget>.Create("");
                    widgets.Add(widget);
                }
                    break;
                case TabIdx.Five:
                {
                    GuildEventWidget widget = Widget<GuildEventWidget>.Create("");
                    widgets.Add(widget);
                }
                    break;
                // Any other index adds no widget, leaving that tab empty.
                default:
                    break;
            }
        }
    }
}
