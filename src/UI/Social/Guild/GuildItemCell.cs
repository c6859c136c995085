/*
 * Two list-cell views for guild skills fill their cells the same way: Init maps a slot index to a
 * skill id, reads that skill's record, finds the child Text and Image components by name, and sets
 * name, description, level and icon. GuildLearnSkillItem shows a level against a cap, while
 * GuildSkillItem shows a single level. The learn and research widgets call Init again on their
 * refresh.
 */
using Lannono.Proto.FM;
using UnityEngine;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using UnityEngine.UI;

namespace Lannono.UI.Social.Guild
{
    public class GuildLearnSkillItem : HotFixBase
    {
        private Text _name;
        private Text _level;
        private Text _effect;
        private Image _icon;

        /// <summary>
        /// The child lookups run on every call, so Init can be repeated on the same cell to refresh
        /// it. For level 2 and maxLevel 5, the level text is built as "2/5" followed by the level
        /// suffix, then passed through Language.GetStr.
        /// </summary>
        public void Init(int index, int level, int maxLevel)
        {
            var skillid = GuildHash.GetSkillIdFromIdx(index);
            var skill = SkillHash.GetUnit(skillid);

            _name = Utils.FindComponent<Text>(transform, "Text_name");
            _level = Utils.FindComponent<Text>(transform, "Text_level");
            _effect = Utils.FindComponent<Text>(transform, "Text_effect");
            _icon = Utils.FindComponent<Image>(transform, "icon");

            _name.text = Language.GetStr(skill.name);
            _effect.text = Language.GetStr(skill.instruction);
            _level.text = Language.GetStr(level + "/" + maxLevel + "级");
            _icon.sprite = ResourceMgr.LoadSprite("Culture/Skill/Icon/" + skill.icon_path);
        }
    }

    public class GuildSkillItem : HotFixBase
    {
        private Text _name;
        private Text _level;
        private Text _effect;
        private Image _icon;

        public void Init(int index, int level)
        {
            var skillid = GuildHash.GetSkillIdFromIdx(index);
            var skill = SkillHash.GetUnit(skillid);

            _name = Utils.FindComponent<Text>(transform, "Text_name");
            _level = Utils.FindComponent<Text>(transform, "Text_level");
            _effect = Utils.FindComponent<Text>(transform, "Text_effect");
            _icon = Utils.FindComponent<Image>(transform, "icon");

            _name.text = Language.GetStr(skill.name);
            _effect.text = Language.GetStr(skill.instruction);
            _level.text = Language.GetStr(level + "级");
            _icon.sprite = ResourceMgr.LoadSprite("Culture/Skill/Icon/" + skill.icon_path);
        }
    }
}
