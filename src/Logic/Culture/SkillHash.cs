/*
 * Holds a role's skills keyed by skill id and keeps them in step with the server. Learn and
 * upgrade requests go through NeedWaitSend paired with their response ids, while combo info and
 * slot updates are plain sends. Server pushes insert or replace Skill objects. The full-list and
 * single-skill pushes then hand a snapshot list to OnChangeSkill, and learn responses and level
 * rises are broadcast as events carrying id and level. Two static helpers answer table questions:
 * whether a class allows a combo sub type, and a skill's max level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lannono.Base;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.DataMgr.Wrapper;
using Lannono.Net;
using Herm;

namespace Lannono.Logic.Culture
{
    public class SkillHash : IObjHash<int, Skill>
    {
        public ulong RoleId { get; private set; }
        /// <summary>
        /// Receives a new list of all skills after each skill info push; combo info responses do
        /// not invoke it.
        /// </summary>
        public Action<List<Skill>> OnChangeSkill;
        public SkillHash(ulong roleId)
        {
            RoleId = roleId;
            Channel = RoleHash.Channel;
            Channel.Register(RoleId, C.Sg_Skill_Get_Combo_Skill_Infos_Res, OnSkillGetComboSkillInfosRes);
            Channel.Register(RoleId, C.Sg_Skill_Learn_Res, OnSkillLearnRes);
            Channel.Register(RoleId, C.Sg_Skill_Up_Res,    OnSkillUpRes);
            Channel.Register(RoleId, C.Sg_Skill_Infos_Trap, OnSkillInfosTrap);
            Channel.Register(RoleId, C.Sg_Skill_Info_Trap, OnSkillInfoTrap);
        }

        //主角获得连击技能信息
        public void GetComboSkillInfoReq()
        {
            Channel.Send(C.Cg_Skill_Get_Combo_Skill_Infos_Req);
        }

        //申请学习新技能
        public void ReqLearnSkill(uint mSkillid)
        {
            var req = new SkillLearnReq {skill_id = (int)mSkillid};
            // NeedWaitSend is given Sg_Skill_Learn_Res as the reply id, and that reply is handled
            // by OnSkillLearnRes.
            Channel.NeedWaitSend(C.Cg_Skill_Learn_Req, req, C.Sg_Skill_Learn_Res);
        }

        //技能升级
        public void ReqUpSkill(uint mSkillid)
        {
            var req = new SkillUpReq {skill_id = (int)mSkillid};
            Channel.NeedWaitSend(C.Cg_Skill_Up_Req, req, C.Sg_Skill_Up_Res);
        }

        //替换/保存技能栏
        public void ReqUpdateSkillSlot(SkillSlotType nType, int nSkillId, int nPos)
        {
            // nType is sent as its int value. The bar refresh comes afterwards, through
            // SkillBarHash's handlers for the update response and the slot pushes.
            var req = new SkillSlotUpdateReq();
            req.data_id = nSkillId;
            req.pos     = nPos;
            req.type    = (int)nType;
            Channel.Send(C.Cg_Skill_Slot_Update_Req, req);
        }

        //获得技能信息返回
        private void OnSkillGetComboSkillInfosRes(MsgBody mb, int extId)
        {
            var res = mb.GetValue<SkillGetComboSkillInfosRes>(extId);
            foreach (var info in res.combo_skill_infos) //查看多个技能栏中的连击技能
            {
                // A known skill has its info replaced in place, so existing references to that
                // Skill object see the new data; an unknown id gets a new Skill inserted.
                var skill = Get(info.id);
                if (skill != null)
                {
                    skill.SkillInfo = info;
                }
                else
                {
                    Insert(info.id, Skill.Create(info));
                }
            }
        }

        private void OnSkillUpRes(MsgBody mb, int extId)
        {
        }
        
        private void OnSkillLearnRes(MsgBody mb, int extId)
        {
            var res = mb.GetValue<SkillLearnRes>(extId);
            if (res != null)
            {
                // Packs the skill id into type and the level into val for SkillLearned listeners.
                var info = new TypeVal
                {
                    type = res.skill_id,
                    val  = res.level,
                };
                EvtDispatcher.Dispatch(Events.SkillLearned, info);
            }
        }

        private void OnSkillInfosTrap(MsgBody mb, int extId)
        {
            var res = mb.GetValue<SkillInfosTrap>(extId);
            foreach (var info in res.skill_infos)
            {
                // Each entry becomes a new Skill object inserted under its id.
                Skill skill = Skill.Create(info);
                Insert(info.id, skill);
            }

            OnChangeSkill?.Invoke(GetValues().ToList());
        }

        private void OnSkillInfoTrap(MsgBody mb, int extId)
        {
            var res = mb.GetValue<SkillInfoTrap>(extId);
            var skill = Get(res.skill_info.id);
            if (skill != null)
            {
                // The old level is captured before the info is replaced so a rise can be detected.
                // 3 to 4 fires SkillLevelUp with val 4; an equal or lower level fires nothing.
                var lastLevel = skill.SkillInfo.level;
                skill.SkillInfo = res.skill_info;

                if (res.skill_info.level > lastLevel)
                {
                    var info2 = new TypeVal
                    {
                        type = res.skill_info.id,
                        val  = res.skill_info.level,
                    };
                    EvtDispatcher.Dispatch(Events.SkillLevelUp, info2);
                }
            }
            else
            {
                // A skill first seen through this push is inserted without a level-up event.
                Insert(res.skill_info.id, Skill.Create(res.skill_info));
            }
            OnChangeSkill?.Invoke(GetValues().ToList());
        }


        //查询连击技能可否穿戴
        public static bool CheckComboSkillSubType(int nJob, int nSubType)
        {
            // False for an unknown class id; otherwise true only if the class's combo_slots list
            // contains the sub type.
            var classData = Career.GetUnit(nJob);
            if (classData == null)
            {
                return false;
            }
            return classData.combo_slots.Contains(nSubType);
        }
        //查询技能最大等级
        public static int GetSkillMaxLevel(int  nSkillID)
        {
            // The result starts at 1, so an unknown skill, or a type other than 1 or 2, reports
            // max level 1.
            int reslutLv = 1;
            int maxLv = 0;
            var skillData = DataMgr.Wrapper.SkillHash.GetUnit(nSkillID);
            if (skillData == null)
            {
                return reslutLv;
            }
            // Type 1 probes upgrade rows by the combo row's upgrade_type, and type 2 probes them
            // by skill id. Levels 1, 2, 3... are tried until a row is missing, and the last level
            // found is the max: rows for 1 to 4 give 4. With no level-1 row the result stays 1.
            if (1 == skillData.type)
            {
                var attackSkillData = SkillComboHash.GetUnit(nSkillID);
                while (CultiveAttackSkillUpHash.GetUnit(attackSkillData.upgrade_type, ++maxLv, false) != null)
                {
                    reslutLv = maxLv;	
                }
            }
            else if (2 == skillData.type)
            {
                while (CultiveCommSkillUpHash.GetUnit(nSkillID, ++maxLv,  false) != null)
                {
                    reslutLv = maxLv;	
                }
            }
            return reslutLv;
        }
    }

}
