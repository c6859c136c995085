/*
 * Guild quest page with one item hand-in quest and five milestone chests. updateUI runs in Awake
 * and on refresh. It shows the guild's total quest count, the player's personal count against a
 * cap, the required item with held and needed amounts, and each chest's state from the guild count
 * and the player's claimed flags. Submit checks the held amount locally before sending the hand-in
 * request. A chest click always sends a claim request for that chest and, while the chest is still
 * out of reach, opens an item tip for its reward.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Lannono.Base;
using Lannono.UI.Base;
using DataWrapper = Lannono.DataMgr.Wrapper;
using Bag = Lannono.UI.Culture.Item;
using Lannono.Proto.FM;

namespace Lannono.UI.Social.Guild
{
    public class GuildQuestWidget : Base.Widget<GuildQuestWidget>
    {
        /// <summary>
        /// 公会任务提交按钮
        /// </summary>
        private Button _btnSubmit;
        /// <summary>
        /// Chest buttons by 0-based index, mapped to the Button1 to Button5 children.
        /// </summary>
        private Dictionary<int, Button> _buttons = new Dictionary<int, Button>();
        private Image _icon;
        private Text _iconValue;
        private Text _award;
        private Text _awardCount;
        private Text _questCount;
        /// <summary>
        /// One Equip object is reused for every reward tip; its ItemInfo is replaced each time a
        /// tip is shown.
        /// </summary>
        private Logic.Culture.Equip _equip;

        public override void Awake()
        {
            _equip = new Logic.Culture.Equip();
             
            for (int i = 0; i < 5; i++)
            {
                string name = string.Format("bg/buttons/Button{0}", i + 1);
                Button btn = Utils.FindComponent<Button>(transform, name);
                _buttons.Add(i, btn);
                // A for loop shares one variable across iterations, so each listener captures this
                // per-iteration copy; without it every chest would use the final value 5.
                var index = i;
                btn.onClick.AddListener(()  =>
                {
                    Debug.Log(string.Format("点击了奖励{0}",index));
                    // A claim request is sent on every click; the chest's item is shown while the
                    // chest is not yet reached.
                    Proto.CS.GuildGetAwardReq req = new Proto.CS.GuildGetAwardReq();
                    // The chest index is sent 0-based, matching the _buttons keys and the awards
                    // array.
                    req.idx = index;
                    Channel.Send((int)CommandDef.CMD_GUILD_GET_AWARD_REQ, req);
                    //展示道具，唯一ID
                    //道具信息
                    IsShowAward(index);
                });
            }

            _btnSubmit = Utils.FindComponent<Button>(transform, "bg/Quest/Button");
            _icon = Utils.FindComponent<Image>(transform, "bg/Quest/icon/Image");
            _iconValue = Utils.FindComponent<Text>(transform, "bg/Quest/icon/Text_Value");
            _award = Utils.FindComponent<Text>(transform, "bg/Quest/award/Image/Text_value");
            _awardCount = Utils.FindComponent<Text>(transform, "bg/Quest/Text/Text_value");
            _questCount = Utils.FindComponent<Text>(transform, "bg/Text_Count/Value");

            _btnSubmit.onClick.AddListener(OnSubmit);
            updateUI();
        }

        private void IsShowAward(int index)
        {
            if (MainRole.Guild.GuildInfo != null)
            {
                // Chest n needs (n+1)*10 guild quests. Its item is shown only while that count is
                // not yet reached; a reached chest is claimed by the request alone.
                if (Helper.MainRole.Guild.GuildInfo.quest_count < ((index + 1) * 10))
                {
                    // The reward id is taken by chest index from the guild-level row. For example,
                    // chest 2 at 25 guild quests is below its 30, so its award[2] item is shown as
                    // a one-count tip; an id with no item data shows nothing.
                    var dataId = DataWrapper.GuildHash.GetUnit(MainRole.Guild.GuildInfo.level).award[index];
                    var unit = DataWrapper.ItemHash.GetUnit(dataId, false);
                    if (unit != null)
                    {
                        Proto.Com.ItemInfo info = new Proto.Com.ItemInfo();
                        info.data_id = dataId;
                        info.overlap_count = 1;
                        _equip.ItemInfo = info;
                        Bag.BagTips.Open(_equip, false, true, true, 0);
                    }
                }
            }
        }

        private void OnSubmit()
        {
            // The current quest comes from the role's quest_id, and its required count is compared
            // with the held count, e.g. 3 held against 5 needed logs a message and sends nothing.
            GuildQuestData data = DataWrapper.GuildQuestHash.GetUnit(Helper.MainRole.RoleAlways.RoleInfoAlways.quest_id);
            int count = Helper.MainRole.Items.GetCountByDataId(data.item, true);
            if (count < data.count)
            {
                Debug.Log("道具数量不够");
                return;
            }

            Proto.CS.GuildQuestSubmitReq req = new Proto.CS.GuildQuestSubmitReq();
            req.quest_id = Helper.MainRole.RoleAlways.RoleInfoAlways.quest_id;
            req.item_id = data.item;
            // The request carries exactly the required count, not the total held.
            req.count = data.count;
            Channel.Send((int)CommandDef.CMD_GUILD_QUEST_SUBMIT_REQ, req);
        }

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>()
            {
                (int)CommandDef.CMD_GUILD_INFO_NTF,
                (int)CommandDef.CMD_GUILD_EXPEL_REFUSE_NTF,
                (int)CommandDef.CMD_GUILD_GET_AWARD_R,
                (int)CommandDef.CMD_GUILD_PUBLISH_R
            });
        }

        protected override void OnRefresh()
        {
            updateUI();
        }
        /// <summary>
        /// 更新任务文字
        /// </summary>
        void updateUI()
        {
            _questCount.text = Helper.MainRole.Guild.GuildInfo.quest_count.ToString();
            int maxCount = DataWrapper.MiscHash.GetUnit("guild_quest_4time_count").value;
            // Personal progress is quest_count over the misc cap, e.g. 2 done with a cap of 10
            // shows "2/10".
            _awardCount.text = Helper.MainRole.RoleAlways.RoleInfoAlways.quest_count.ToString() + "/" + maxCount.ToString();

            GuildQuestData quest = DataWrapper.GuildQuestHash.GetUnit(Helper.MainRole.RoleAlways.RoleInfoAlways.quest_id);
            _award.text = quest.award.ToString();
            ItemData item = DataWrapper.ItemHash.GetUnit(quest.item);
            _icon.sprite = ResourceMgr.LoadSprite("Culture/Item/Icon/" + item.icon);
            int count = Helper.MainRole.Items.GetCountByDataId(quest.item, true);
            _iconValue.text = count.ToString() + "/" + quest.count.ToString();
            // The held/needed text turns white once enough items are held and red otherwise.
            if (count >= quest.count)
            {
                _iconValue.color = new Color(1, 1, 1);
            }
            else
            {
                _iconValue.color = new Color(1, 0, 0);
            }
            //                                    公会奖励里的第几个宝箱
            int award_count = DataWrapper.MiscHash.GetUnit("guild_quest_award_count").value;

            // The chest count comes from misc data, so it must not exceed the five entries in
            // _buttons or the length of the role's awards array.
            for (int i = 0; i < award_count; ++i)
            {
                //         奖品下标     是否已经领取了，                     公会当前的任务次数
                updateButtonState(i, Helper.MainRole.RoleAlways.RoleInfoAlways.awards[i], Helper.MainRole.Guild.GuildInfo.quest_count);
            }
        }
        /// <summary>
        /// 任务完成次数不同显示不同内容
        /// </summary>
        /// <param name="index"></param>
        /// <param name="hasTaked"></param>
        /// <param name="submitCount">   任务完成数量</param>
        void updateButtonState(int index, bool hasTaked, int submitCount)
        {
            // There are three states. Below the threshold, a chest shows its icon, a plain
            // background and the needed count. At or above it, an unclaimed chest gets the lowered
            // button, "可开启" and the glow, while a claimed one gets the "-1" icon variant and
            // "已开启". The claimed flag only matters once the threshold is reached.
            Button btn = _buttons[index];
            Image icon = btn.GetComponent<Image>();
            Image state = Utils.FindComponent<Image>(btn.transform, "Image");
            Transform light = btn.transform.Find("light");
            Text descript = Utils.FindComponent<Text>(btn.transform, "Text");
            // The icon name is a fixed base plus the chest index, e.g. chest 0 loads
            // "icon_item_209018" and chest 1 loads "icon_item_209019".
            int idx = 209018 + index;
            string name = "Culture/Item/Icon/" + "icon_item_" + idx.ToString();

            int quest_count = (index + 1) * 10;                                        //可以开这个宝箱需要积累的任务数量

            if (submitCount >= quest_count)
            {
                state.sprite = ResourceMgr.LoadSprite("Common/Button/anniu-2");          //分页上稍微高点儿的那种
                if (hasTaked)
                {
                    icon.sprite = ResourceMgr.LoadSprite(name + "-1");
                    descript.text = "已开启";
                    light.gameObject.SetActive(false);
                }
                else
                {
                    icon.sprite = ResourceMgr.LoadSprite(name);                             //可领取的状态
                    state.sprite = ResourceMgr.LoadSprite("Common/Button/anniu-1");      //分页上稍微低点儿的那种
                    descript.text = "可开启";
                    light.gameObject.SetActive(true);
                }
            }
            else
            {
                icon.sprite = ResourceMgr.LoadSprite(name);
                state.sprite = ResourceMgr.LoadSprite("Common/Background/plane10");
                light.gameObject.SetActive(false);
                // For example, chest 1 with 15 guild quests is below its 20 and reads "20次".
                string str = string.Format("{0}次", (index + 1) * 10);
                descript.text = str;
            }
        }
    }

}
