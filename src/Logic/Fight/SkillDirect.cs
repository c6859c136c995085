/*
 * Skill facing modes numbered 1 to 3. No member is 0, so default(SkillDirect) matches no name.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.App;
using Lannono.UI.Base;
using Lannono.UI.Fight;
using Lannono.Logic.Fight;
using Lannono.View.Fight;
using Lannono.Proto;

using UnityEngine;
using UnityEngine.UI;
using Unit = Lannono.Logic.Fight.Unit;

namespace Lannono.Logic.Fight
{
    //类型信息 - 客户端用此获取本技能具体动作
    public enum SkillDirect
    {
        Lock = 1,        //技能始终会锁定时朝向	
        UnLock = 2,
        HalfLock = 3,	//半锁定 - 在使用后一段时间内起作用
    };
}
