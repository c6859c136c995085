/*
 * Guild skill learning panel for the player. Awake creates one toggle cell per guild skill slot,
 * with the count taken from the guild_skill_count setting. Each cell shows the player's learned
 * level against the level the guild has reached, and Awake then selects the first slot. Selecting
 * a cell fills the left-hand detail panel through GetItem, which also rebinds the single level-up
 * button to send either a learn or an upgrade request. OnRefresh re-reads the guild and player
 * levels for every cell and redraws the details for the slot remembered in m_lastSelect.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Social.Guild
{
    class GuildSkillLearnWidget : Widget<GuildSkillLearnWidget>
    {
        /// <summary>
        /// Keyed by slot index 0..skillCount-1, which is also the index into
        /// GuildInfo.skill_levels.
        /// </summary>
        private Dictionary<int, GuildLearnSkillItem> _items = new Dictionary<int, GuildLearnSkillItem>();
        private ToggleGroup _content;
        private Text _skillName;
        private Text _skillLevel;
        private Text _skillType;
        private Image _icon;
        private Text _desc;
        private Button _btnLvUp;
        private Text _cash;
        private Text _myGold;
        private int m_lastSelect = 0;
        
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
            _myGold = Utils.FindComponent<Text>(transform, "left/skill3/gold_my/Text_value");

            var skillCount = MiscHash.GetUnit("guild_skill_count").value;

            for (int i = 0; i < skillCount; i++)
            {
                GuildLearnSkillItem item = new GuildLearnSkillItem();
                item.InitGameObject(ResourceMgr.Instantiate("Prefabs/UI/Social/Guild/GuildSkillItem"));
                Utils.SetParent(_content.transform ,item.transform);
                // Joining the ToggleGroup keeps only one cell on at a time, so switching cells
                // turns the old toggle off and the new one on.
                item.transform.GetComponent<Toggle>().group = _content;
                
                // This is the per-slot cap from the guild. skill_levels must hold at least
                // skillCount entries, or this index throws.
                var maxLevel = MainRole.Guild.GuildInfo.skill_levels[i];
                var skillId = GuildHash.GetSkillIdFromIdx(i);

                // A null result means the player has not learned the skill, which is shown as
                // level 0.
                var sk = MainRole.Skills.Get(skillId, false);
                var skLevel = 0;
                if (sk != null)
                {
                    skLevel = sk.SkillInfo.level;
                }
                
                item.Init(i, skLevel, maxLevel);

                _items.Add(i, item);
                
                // Copies the loop counter, since every lambda would otherwise share i and see
                // skillCount once the loop ends.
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

            // Requires at least one slot, otherwise _items[0] throws. Turning the first toggle on
            // can already run GetItem(0) through its listener; the explicit call fills the panel
            // even when the toggle was on already.
            _items[0].transform.GetComponent<Toggle>().isOn = true;
            GetItem(m_lastSelect);
        }

        void GetItem(int index)
        {
            // Remembered so OnRefresh can redraw the same skill after a server update.
            m_lastSelect = index;
            var skill1Tv = index;
            var skillid = GuildHash.GetSkillIdFromIdx(skill1Tv);
            var skill = SkillHash.GetUnit(skillid);

            // Clears the previous selection's handler, so the button carries one handler and one
            // click sends one request.
            _btnLvUp.onClick.RemoveAllListeners();

            _skillName.text = Language.GetStr(skill.name);
            Logic.Culture.Skill sk = MainRole.Skills.Get(skillid, false);
            var skLevel = 0;
            if (sk != null)
            {
                skLevel = sk.SkillInfo.level;
            }

            _skillLevel.text = skLevel.ToString();
            _icon.sprite = ResourceMgr.LoadSprite("Culture/Skill/Icon/" + skill.icon_path);
            _desc.text = Language.GetStr(skill.instruction);
            int cash = 0;
            // The cost shown is that of the next level: at level 2, the record for level 3 is
            // read. When no record exists, for example past the last configured level, the cost
            // shows 0.
            SkillUpgradeData upData = CultiveCommSkillUpHash.GetUnit(skillid, skLevel + 1, false);
            if (upData != null)
            {
                cash = upData.cost_item.count;
            }

            _cash.text = cash.ToString();
            _myGold.text = MainRole.RoleAlways.RoleInfoAlways.cur_contribution.ToString();
            // skLevel is captured when the skill is selected. A value of 0 sends a learn request
            // and anything higher sends an upgrade request. OnRefresh calls GetItem again, so the
            // captured level follows the current one.
            _btnLvUp.onClick.AddListener(() =>
            {
                if (skLevel == 0)
                {
                    OnLevelLearnClick(skillid);
                }
                else
                {
                    OnLevelUpClick(skillid);
                }
            });
        }
        
        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>()
            {
                (int)Cmd.S2CGuildSkillUpLevelSucceed,
                (int)Cmd.S2CGuildSkillUpLevelImm,
                (int)Cmd.S2CGetGuildION,
                (int)CSAction.cmdCsSkillLearnRes,
                (int)CSAction.cmdCsSkillUpRes,
            });
        }

        /// <summary>
        /// Re-initialises every existing cell in place rather than recreating it, then redraws the
        /// selected skill's details.
        /// </summary>
        protected override void OnRefresh()
        {
            foreach (var child in _items)
            {
                var maxLevel = MainRole.Guild.GuildInfo.skill_levels[child.Key];
                var skillId = GuildHash.GetSkillIdFromIdx(child.Key);

                var sk = MainRole.Skills.Get(skillId, false);
                var skLevel = 0;
                if (sk != null)
                {
                    skLevel = sk.SkillInfo.level;
                }
                
                child.Value.Init(child.Key, skLevel, maxLevel);
            }
            GetItem(m_lastSelect);
        }
        
        void OnLevelUpImmClick(int skillid)
        {
            var msg = new GuildSkillUpLevelImmReq();
            msg.skillid = skillid;

            Channel.Send((int)Cmd.C2SGuildSkillUpLevelImmReq, msg);
        }
        
        void OnLevelUpClick(int skillid)
        {
            SkillUpReq msg = new SkillUpReq();
            msg.skill_id = skillid;

            Channel.Send((int)Cmd.C2SSkillUpReq, msg);
        }
        
        void OnLevelLearnClick(int skillid)
        {
            SkillLearnReq msg = new SkillLearnReq();
            msg.skill_id = skillid;

            Channel.Send((int)Cmd.C2SSkillLearnReq, msg);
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
