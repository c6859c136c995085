/*
 * Guild skill research panel. One toggle cell per guild skill slot shows the level the guild has
 * reached. For a normal slot, the detail panel shows the guild-money cost of researching the next
 * level. For the slot under research, it instead shows a countdown, a progress slider and a point
 * cost for finishing at once. Research state is read from MainRole.Guild: _skillTv.val is the
 * remaining seconds as of _skillDt (0 when idle), and _skillTv.type is the slot index. Awake
 * registers for per-frame Update, which redraws progress once per second. GetItem and
 * UpdateProgress both write _cost_total_point, which the finish-now request sends.
 */
using System;
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Net;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Social.Guild
{
    public class GuildSkillResearchWidget : Widget<GuildSkillResearchWidget>
    {
        /// <summary>
        /// Static, so this one-second accumulator is shared by every instance. Starting it at 1
        /// makes the first Update redraw immediately.
        /// </summary>
        private static double _dt = 1;
        private Dictionary<int, GuildSkillItem> _items = new Dictionary<int, GuildSkillItem>();
        private ToggleGroup _content;
        private Text _skillName;
        private Text _skillLevel;
        private Text _skillType;
        private Image _icon;
        private Text _desc;
        private Button _btnLvUp;
        private Text _cash;
        private Text _guildGold;
        private Text _immCost;
        private Text _skillResearching;
        private Slider _skillSlider;
        private int m_lastSelect = 0;
        /// <summary>
        /// Points sent with the finish-now request. It holds whatever GetItem or UpdateProgress
        /// computed last.
        /// </summary>
        private int _cost_total_point = 0;

        
        public override void Awake()
        {
            _content = Utils.FindComponent<ToggleGroup>(transform, "right/ScrollView/Viewport/Content");
            _skillName = Utils.FindComponent<Text>(transform, "left/skill1/skillName");
            _skillLevel = Utils.FindComponent<Text>(transform, "left/skill1/skillLevel/Text_value");
            _skillType = Utils.FindComponent<Text>(transform, "left/skill1/skillType");
            _icon = Utils.FindComponent<Image>(transform, "left/skill1/skillIcon");
            _desc = Utils.FindComponent<Text>(transform, "left/skill2/skilldesc");
            _btnLvUp = Utils.FindComponent<Button>(transform, "left/skill3/btn_lvUp");
            _cash = Utils.FindComponent<Text>(transform, "left/skill3/gold_cash/Text_value");
            _guildGold = Utils.FindComponent<Text>(transform, "left/skill3/gold_guild/Text_value");
            _immCost = Utils.FindComponent<Text>(transform, "left/skill3/gold_imm_cost/Text_value");
            _skillResearching = Utils.FindComponent<Text>(transform, "left/skill3/skillResearching");
            _skillSlider = Utils.FindComponent<Slider>(_skillResearching.transform, "Slider");

            var skillCount = MiscHash.GetUnit("guild_skill_count").value;

            for (int i = 0; i < skillCount; i++)
            {
                GuildSkillItem item = new GuildSkillItem();
                item.InitGameObject(ResourceMgr.Instantiate("Prefabs/UI/Social/Guild/GuildSkillItem"));
                Utils.SetParent(_content.transform ,item.transform);
                item.transform.GetComponent<Toggle>().group = _content;
                
                var maxLevel = MainRole.Guild.GuildInfo.skill_levels[i];

                // Passes the guild's reached level, which is the only level these cells display.
                item.Init(i, maxLevel);

                _items.Add(i, item);
                
                int id = i;
                item.transform.GetComponent<Toggle>().onValueChanged.AddListener(bOn =>
                {
                    Debug.Log(string.Format("点击了按钮{0}, 状态变成:{1}", id, bOn ? "开" : "关"));

                    if (bOn)
                    {
                        GetItem(id);
                    }
                });
            }

            _items[0].transform.GetComponent<Toggle>().isOn = true;
            GetItem(m_lastSelect);
            
            UpdateProgress();
            
            // Registers for the per-frame Update calls that drive the countdown.
            WidgetHotFixMgr.Instance.AddToUpdate(this);
        }

        public override void Update()
        {
            _dt += Time.deltaTime;
            if (_dt < 1)
            {
                return;
            }

            // Subtracts instead of resetting, so the remainder carries over: a frame landing at
            // 1.02 leaves 0.02, and redraws average one per second.
            _dt -= 1;
            
            UpdateProgress();
        }

        /// <summary>
        /// Returns the seconds left for slot idx. It returns 0 when nothing is being researched or
        /// another slot is. Otherwise it returns val minus the whole seconds elapsed since
        /// _skillDt; for example, val 300 with 120 s elapsed gives 180.
        /// </summary>
        int GetCountDownTime(int idx)
        {
            var skTv = MainRole.Guild._skillTv;
            if (skTv.val == 0)
            {
                return 0;
            }
            if (idx != skTv.type)
            {
                return 0;
            }
            var nowTime = DateTime.Now;
            var d = (int) (nowTime - MainRole.Guild._skillDt).TotalSeconds;

            return skTv.val - d;
        }
        
        void UpdateProgress()
        {
            var skillTv = MainRole.Guild._skillTv;
            if (skillTv.val == 0)
            {
                return;
            }
            // Redraws only while the selected slot is the one under research, because the slider
            // and cost belong to the detail panel.
            if (m_lastSelect != skillTv.type)
            {
                return;
            }

            var index = skillTv.type;

            var maxLevel = MainRole.Guild.GuildInfo.skill_levels[index];

            var nowTime = DateTime.Now;
            var d = (int) (nowTime - MainRole.Guild._skillDt).TotalSeconds;

            var surplusTime = skillTv.val - d;
                    
            int startTime =
                MiscHash.GetUnit("guild_skill_time_value", false).value;
            int addTime =
                MiscHash.GetUnit("guild_skill_time_add", false).value;
                    
            // Full duration for the next level. With start 600, add 60 and level 2, this is 600 +
            // 3 * 60 = 780, so 390 s remaining sets the slider to 0.5.
            var totalTime = startTime + (maxLevel + 1) * addTime;
            _skillSlider.value = (float)surplusTime / totalTime;
                    
            string show = string.Format("剩余时间：{0}秒", surplusTime);
            Utils.FindComponent<Text>(_skillSlider.transform, "Text").text = show;
            
            
            var pointPerMinute = MiscHash.GetUnit("guild_imm_uplevel_cost", true).value;
            // Charges per started minute: 61 s remaining rounds up to 2 minutes, so the cost is 2
            // * pointPerMinute.
            _cost_total_point = (int) Mathf.Ceil(surplusTime / 60f) * pointPerMinute;
            _immCost.text = _cost_total_point.ToString();
        }
        
        void GetItem(int index)
        {
            m_lastSelect = index;
            var skill1Tv = index;
            var skillid = GuildHash.GetSkillIdFromIdx(skill1Tv);
            var skill = SkillHash.GetUnit(skillid);

            _btnLvUp.onClick.RemoveAllListeners();

            _skillName.text = Language.GetStr(skill.name);
            var maxLevel = MainRole.Guild.GuildInfo.skill_levels[index];

            _skillLevel.text = maxLevel.ToString();
            _icon.sprite = ResourceMgr.LoadSprite("Culture/Skill/Icon/" + skill.icon_path);
            _desc.text = Language.GetStr(skill.instruction);
            
            var learnCost = MiscHash.GetUnit("guild_research_skill_spend_value", true).value;
            var addCost = MiscHash.GetUnit("guild_research_skill_spend_add", true).value;

            // Research cost of the next level. With base 100, add 50 and level 2, this gives 100 +
            // 3 * 50 = 250.
            var cost = learnCost + (maxLevel + 1) * addCost;
            _cash.text = cost.ToString();
            _guildGold.text = MainRole.Guild.GuildInfo.money.ToString();

            var skTv = MainRole.Guild._skillTv;
            // Uses the same test as GetCountDownTime. The finish-now layout appears only for the
            // slot under research; every other slot shows the research cost and the guild's money.
            if (skTv.val != 0 && skTv.type == index)
            {
                // Hiding the parent of each value text hides its whole cost row.
                _cash.transform.parent.gameObject.SetActive(false);
                _guildGold.transform.parent.gameObject.SetActive(false);
                _immCost.transform.parent.gameObject.SetActive(true);
                _skillResearching.gameObject.SetActive(true);
            
                var totalTime = GetCountDownTime(index);
                var pointPerMinute = MiscHash.GetUnit("guild_imm_uplevel_cost", true).value;
                _cost_total_point = (int) Mathf.Ceil(totalTime / 60f) * pointPerMinute;
                _immCost.text = _cost_total_point.ToString();
                Utils.FindComponent<Text>(_btnLvUp.transform, "Text").text = "立即完成";
                // Sends the point total computed above, which UpdateProgress keeps current each
                // second while this slot stays selected.
                _btnLvUp.onClick.AddListener(() =>
                {
                    OnLevelUpImmClick(skillid);
                });
            }
            else
            {
                _cash.transform.parent.gameObject.SetActive(true);
                _guildGold.transform.parent.gameObject.SetActive(true);
                _immCost.transform.parent.gameObject.SetActive(false);
                _skillResearching.gameObject.SetActive(false);
            
                Utils.FindComponent<Text>(_btnLvUp.transform, "Text").text = "研究";
                _btnLvUp.onClick.AddListener(() =>
                {
                    OnLevelUpClick(skillid);
                });
            }


        }
        
        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>()
            {
                (int)Cmd.S2CGuildSkillUpLevelSucceed,
                (int)Cmd.S2CGuildSkillUpLevelImm,
                (int)Cmd.S2CGetGuildION,
            });
        }
        
        protected override void OnRefresh()
        {
            foreach (var child in _items)
            {
                var maxLevel = MainRole.Guild.GuildInfo.skill_levels[child.Key];
                
                child.Value.Init(child.Key, maxLevel);
            }

            // Calling UpdateProgress after GetItem restores the slider and remaining-time text,
            // which GetItem does not set.
            GetItem(m_lastSelect);
            UpdateProgress();
        }

        void OnLevelUpImmClick(int skillid)
        {
            var msg = new GuildSkillUpLevelImmReq();
            msg.skillid = skillid;
            msg.point = _cost_total_point;

            Channel.Send((int)Cmd.C2SGuildSkillUpLevelImmReq, msg);
        }
        
        void OnLevelUpClick(int skillid)
        {
            var msg = new GuildSkillUpLevelReq();
            msg.skillid = skillid;

            Channel.Send((int)Cmd.C2SGuildSkillUpLevelReq, msg);
        }

        void DestroyItem()
        {
            foreach (var item in _items)
            {
                Destroy(item.Value.gameObject);
            }
            _items.Clear();
        }
    }
}
