/*
 * Guild member screen with two tabs, built on the shared tab base. Tab captions come from language
 * keys, and the tab buttons come from the level-two tab prefab. The first tab holds the member
 * list and the second the application list, each created when the base asks for that tab's
 * widgets.
 */
using Lannono.Proto.FM;
using System.Collections.Generic;
using DataWrapper = Lannono.DataMgr.Wrapper;
namespace Lannono.UI.Social.Guild
{
    /// <summary>
    /// 公会成员界面
    /// </summary>
    public class GuildMemberWidget : Base.TabWidget<GuildMemberWidget>
    {
        protected override string GetItemPath()
        {
            return "Prefabs/UI/Common/DefaultTabLevel2";
        }
        protected override void OnGetTitles(List<string> titles)
        {
            titles.Add(DataWrapper.Language.GetStr("ui_guild_memberlist"));
            titles.Add(DataWrapper.Language.GetStr("ui_guild_enrolllist"));
        }

        protected override void OnTabWidgets(Base.TabIdx tabIdx, List<Lannono.View.MonoBehaviourEx> widgets)
        {
            // Case order matches the title order in OnGetTitles; any other TabIdx adds no widget.
            switch(tabIdx)
            {
                case Base.TabIdx.First:
                    {
                        var widget = GuildMemberListWidget.Create("");
                        widgets.Add(widget);
                    }
                    break;
                case Base.TabIdx.Second:
                    {
                        var widget = GuildApplyWidget.Create("");
                        widgets.Add(widget);
                    }
                    break;
            }
        }
    }
}
