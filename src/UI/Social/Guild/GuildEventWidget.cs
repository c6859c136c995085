/*
 * Shows the guild's event log as a scrolling list. Awake gathers the operator and target ids of
 * every event above a threshold and asks SocialInfoHash for their details. Each enable or refresh
 * destroys the old rows and builds one row per event from MainRole.Guild.GuildInfo.events, the
 * last stored event at the top.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Social;
using Lannono.Logic.Social.Guild;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.UI.Base;

using UnityEngine;
using UnityEngine.UI;
using Logger = Lannono.Base.Logger;

namespace Lannono.UI.Social.Guild
{
    public class GuildEventWidget : Widget<GuildEventWidget>
    {
        /// <summary>
        /// Operator and target ids not above this value are left out of the social info request.
        /// </summary>
        private const ulong ReservedEntityIds = 32767;

        private Transform _content;

        public override void Awake()
        {
            _content = transform.Find("bg_log/ScrollView/Content");
            // Ids are not de-duplicated, so someone in several events is added once for each
            // appearance.
            var uids = new List<ulong>();
            foreach (var e in MainRole.Guild.GuildInfo.events)
            {
                if (e.oper > ReservedEntityIds)
                {
                    uids.Add(e.oper);
                }
                if (e.target > ReservedEntityIds)
                {
                    uids.Add(e.target);
                }
            }
            SocialInfoHash.SocialInfoGetReq(uids);
        }

        public override void OnEnable()
        {
            OnRefresh();
        }

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>
            {
                (int) CsCmd.EMSG_CS_GUILD_LIST_ADD,
                (int) CsCmd.EMSG_CS_GUILD_EVENT_INFO_UPDATE
            });
        }

        protected override void OnRefresh()
        {
            base.OnRefresh();
            GetItems();
        }

        private void GetItems()
        {
            // Clearing the old rows first keeps repeated refreshes from stacking duplicates.
            Utils.DestroyChilds(_content);

            var evts = MainRole.Guild.GuildInfo.events;

            // Walking backwards puts the last stored event in the first row.
            for (var i = evts.Count - 1; i >= 0; --i)
            {
                GuildEvent e = evts[i];
                var         item
                    = ResourceMgr.Instantiate("Prefabs/UI/Social/Guild/GuildEventItem");
                Utils.SetParent(_content, item.transform);
                var tr = item.transform.Find("bg");
                var date       = Utils.FindComponent<Text>(item.transform, "Text_date");
                var logger      = Utils.FindComponent<Text>(item.transform, "Text_log");
                // Striping follows the event's index, not the row position: with five events, rows
                // for i = 4, 2, 0 show the background.
                tr.gameObject.SetActive(i % 2 == 0);
                // e.time is read as a Unix timestamp and formatted with a localised date pattern.
                var dt = Lannono.View.Base.Utils.UnixTimestampToDateTime((long) e.time);
                date.text = dt.ToString(Language.GetStr("ui_guild_dateTime"));
                logger.text = Lannono.Logic.Social.Guild.Guild.GetStringFromEventData(e);
            }
        }
    }
}
