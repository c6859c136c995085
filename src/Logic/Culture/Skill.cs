/*
 * Wraps one skill's server-sent info and looks up its static table row by id on each call. Type,
 * equip flag, max level and display name are all read from that row at call time.
 */
using Lannono.Base;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.DataMgr.Wrapper;
using Lannono.Net;

namespace Lannono.Logic.Culture
{
    public class Skill
    {
        public SkillInfo SkillInfo { get; set; }

        public static Skill Create(SkillInfo info)
        {
            return new Skill { SkillInfo = info };
        }

        public SkillData GetData(bool log = true)
        {
            return DataMgr.Wrapper.SkillHash.GetUnit(SkillInfo.id, log);
        }

        public int GetType(bool log = true)
        {
            return GetData().type;
        }

        public bool CanBeEquip()
        {
            return GetData().is_active;
        }

        public bool IsMaxLevel()
        {
            // Compares the stored level with the highest level found in the upgrade tables; level
            // 5 against a max of 5 counts as max.
            return SkillInfo.level >= SkillHash.GetSkillMaxLevel(GetData().id);
        }

        public bool IsConsumeSp()
        {
            SkillComboData skillComboData = SkillComboHash.GetUnit(GetData().id, log: false);
            if (skillComboData != null)
            {
                // Both the sp point cost and the sp item must be nonzero; a skill with no combo
                // row reports false.
                return skillComboData.sp_point != 0 && skillComboData.sp_item != 0;
            }
            return false;
        }

        public string GetName()
        {
            var name = Language.GetStr(GetData().name);
            var level = SkillInfo.level;
            // Level 0 shows the bare name; otherwise the name is followed by the localized level
            // label and the level, e.g. the name, the label and 3.
            if (level == 0)
            {
                return name;
            }

            return $"{name} {Language.GetStr("ui_team_lv")}{level}";
        }
    }

}
