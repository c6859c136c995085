/*
 * Shows a role's current and maximum life and mana and a fixed list of eight combat attributes,
 * taking live values from the role's unit in the fight scene. It also holds the server-level math:
 * days since the server opened, the server level for that day, and days until the next level step.
 * An experience tip adds a bonus or penalty line by comparing the main role's level with the
 * server level.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic.Login;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Logic.Culture;
using CRole = Lannono.Logic.Culture.Role;

using DataHash = Lannono.DataMgr.Wrapper;
namespace Lannono.UI.Culture.Role
{
    public class RoleBasicAttrWidget : RoleAttrWidget<RoleBasicAttrWidget>
    {
        Text _hpValue;
        Text _hpName;

        Text _mpValue;
        Text _mpName;

        Transform _rootContent;
        Transform _rootLine;

        public override void Awake()
        {
            _hpValue    = Utils.FindComponent<Text>(transform, "duanluo_1/HPBase/txtValue");
            _hpName     = Utils.FindComponent<Text>(transform, "duanluo_1/HPBase/Text");
            _mpValue    = Utils.FindComponent<Text>(transform, "duanluo_1/MPBase/txtValue");
            _mpName     = Utils.FindComponent<Text>(transform, "duanluo_1/MPBase/Text");

            _rootContent = transform.Find("ScrollView/Viewport/Content");
            _rootLine = transform.Find("ScrollView/Viewport/TitleAndLine");
            // The title line under the scroll view is hidden.
            _rootLine.gameObject.SetActive(false);
        }

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>()
            {
                2020,
                2022,
                2021,
                2024
            });
        }

        protected override void ShowAttrs()
        {
            CRole role = RoleHash.Get(_roleID);
            Logic.Fight.Unit unit = Singleton<Logic.Fight.Scene>.Instance.Unit(_roleID);

            // Both the cached role and its fight-scene unit must exist; otherwise nothing on the
            // page is updated.
            if (role == null || unit == null)
                return;

            // 生命值
            int curHp = unit.Attr[AttrType.AT_LIFE_NOW];
            // Shown as current/maximum, for example 350/500.
            int maxHp = unit.Attr[AttrType.AT_HP];
            _hpValue.text = string.Format("{0}/{1}", curHp, maxHp);

            // 法力值
            int curMp = unit.Attr[AttrType.AT_MANA_NOW];
            int maxMp = unit.Attr[AttrType.AT_MP];
            _mpValue.text = string.Format("{0}/{1}", curMp, maxMp);

            // 战斗属性指标列表
            CreateAttrGrid(AttrType.AT_PHYSICAL_ATTACK, _rootContent);
            CreateAttrGrid(AttrType.AT_MAGIC_ATTACK, _rootContent);
            CreateAttrGrid(AttrType.AT_PHYSICAL_DEFENCE, _rootContent);
            CreateAttrGrid(AttrType.AT_MAGIC_DEFENCE, _rootContent);
            CreateAttrGrid(AttrType.AT_HIT, _rootContent);
            CreateAttrGrid(AttrType.AT_AVOID, _rootContent);
            CreateAttrGrid(AttrType.AT_CRITICAL, _rootContent);
            CreateAttrGrid(AttrType.AT_CONTROL_DEGREE, _rootContent);
        }

        private int GetRoleMaxLevel()
        {
            // 角色最高等级 
            MiscData data = DataHash.MiscHash.GetUnit("RoleMaxLevel");
            // A missing RoleMaxLevel row falls back to level 1.
            if (data == null) return 1;
            return data.value;
        }

        private int GetOpenDays()
        {
            int roleMaxLevel = GetRoleMaxLevel();


            // 查询当前区组开服时间表
            int nSvrID = Singleton<Dir>.Instance.CurServerId;
            ServerOpenDateData openData = DataHash.ServerOpenDateHash.GetUnit(nSvrID, false);
            if (openData != null)
            {
                // Hyphens in the configured date become spaces before Convert.ToDateTime parses
                // it.
                System.DateTime   time = (System.Convert.ToDateTime(openData.date.Replace("-", " ")));

                // Server time in seconds is shifted by 8 hours (3600 * 8 = 28800 seconds) and
                // added to 1970-01-01 to form the DateTime that is compared with the open date.
                double _128DayTs = System.Convert.ToDouble(Singleton<Logic.Login.Login>.Instance.Serv_time_secs + 3600 * 8);
                System.DateTime dt = 
                    new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Unspecified).AddSeconds(_128DayTs);

                // Only whole days count: 3 days and 20 hours after opening gives 3. The opening
                // day or a future date gives 0, as does a server with no configured date.
                int day = dt.Subtract(time).Days;// 相隔多少天 
                if (day <= 0)
                    return 0;
                return day;
            }

            return 0;
        }

        private int GetNowServerLevel()
        {
            // The open-day count is the key into the server level table. A day with no row falls
            // back to the role level cap.
            ServerLevelData data = DataHash.ServerLevelHash.GetUnit(GetOpenDays(), false);
            if (data == null)
                return GetRoleMaxLevel();
            return data.level;
        }

        private int GetNextLevelDays(int nNowDay)
        {
            // Finds rows whose level is above the current server level and whose day comes after
            // nNowDay, and returns the distance to the nearest one. Example: today 10, current
            // level 50, rows (day 14, level 60) and (day 20, level 70) give 14 - 10 = 4. No such
            // row gives 0.
            var days = (from e in DataHash.ServerLevelHash.GetUnits()
                        where e.level > GetNowServerLevel() && e.day > nNowDay
                        select e.day);

            if (!days.Any())
                return 0;

            return days.Min() - nNowDay;
        }

        private void OpenExpDlg()
        {
            string strTips;

            // Levels here come from the main role, not from _roleID.
            int nRoleLevel = Helper.MainRole.RoleInfo.level;
            int nServerLevel = GetNowServerLevel();
            int nNextDays = GetNextLevelDays(GetOpenDays());

            strTips = string.Format(DataHash.Language.GetStr("ui_serverlevel_exp_tips"), nServerLevel, nNextDays, nRoleLevel);
            if (nRoleLevel > nServerLevel)
            {
                // Above the server level, the penalty line is added only once the gap reaches
                // expReductionLevel. Example: server 80 with limit 3 adds it at level 83 but not
                // at 82.
                MiscData data = DataHash.MiscHash.GetUnit("expReductionLevel");
                int nLimitLevel = (data != null) ? data.value : 0;

                data = DataHash.MiscHash.GetUnit("expReductionRatio");
                // Ratios are divided by 100 with integer division, so 2500 becomes 25 and anything
                // under 100 becomes 0. Missing rows count as 0.
                int nRatio = ((data != null) ? data.value : 0) / 100;
                // *Lv81服，当前等级超过当前服务器等级，玩家打怪经验效果*%
                if (nRoleLevel >= nServerLevel + nLimitLevel)
                {
                    strTips += string.Format(DataHash.Language.GetStr("ui_serverlevel_exp_dec"), nRatio);
                }
            }
            else
            {
                // At or below the server level, the bonus line needs the role to trail by at least
                // expAdditionLevel. With that row missing, the limit is 0 and every level in this
                // branch qualifies.
                MiscData data = DataHash.MiscHash.GetUnit("expAdditionLevel");
                int nLimitLevel = (data != null) ? data.value : 0;

                data = DataHash.MiscHash.GetUnit("expAdditionRatio");
                int nRatio = ((data != null) ? data.value : 0) / 100;
                // *Lv81服，当前等级低没超过当前服务器等级，玩家打怪效果* Exp
                if (nRoleLevel + nLimitLevel <= nServerLevel)
                {
                    strTips += string.Format(DataHash.Language.GetStr("ui_serverlevel_exp_inc"), nRatio);
                }
            }

            MiniTextTipsWidget.Open(strTips, "提示");
        }
    }
}
