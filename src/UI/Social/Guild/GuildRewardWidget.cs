/*
 * Guild reward page that builds two GuildRewardItem rows in its scroll content when it wakes. The
 * first is a warehouse row whose button opens the guild shop. The second is a weekly reward row
 * showing 100000 of currency type 2, whose button calls GetReward. Opening the shop places it
 * under this page's parent and hides this page.
 */
using Lannono.UI.Base;
using UnityEngine;
using DataWrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Social.Guild
{
    public class GuildRewardWidget : Widget<GuildRewardWidget>
    {
        private Transform _content;

        public override void Awake()
        {
            _content = Utils.FindComponent<Transform>(transform, "ScrollView/Content");
            CreateItem();
        }

        /// <summary>
        /// Each call appends two more rows; Awake calls it once.
        /// </summary>
        public void CreateItem()
        {
            // 公会仓库
            var title = "公会仓库";
            var content = "可以在此购买公会物资";
            var item = GuildRewardItem.Create("");
            item.Init(title, content, "打开");
            Utils.SetParent(_content, item.transform);
            item.SetBtnEvent(OpenShop);

            // 公会奖励
            title = "ui_guild_text_guildaward";
            content = "你上周获得的公会奖励";
            item = GuildRewardItem.Create("");
            item.Init(title, content, "领取",
                0, "", 100000, 2);
            Utils.SetParent(_content, item.transform);
            item.SetBtnEvent(GetReward);
        }

        private void OpenShop()
        {
            var shop = GuildShopWidget.Create("");
            shop.SinkWidget(false);
            shop.Init();
            // The shop becomes a sibling of this page rather than a child, so hiding this page on
            // the next line leaves the shop visible.
            Utils.SetParent(transform.parent, shop.transform);
            gameObject.SetActive(false);
        }

        private void GetReward()
        {

        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
