/*
 * Npc unit whose display name comes from the monster row that its NpcHash entry points to,
 * localised through Language.
 */
using DG.Tweening;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Proto.FM;

namespace Lannono.Logic.Fight
{
    public class Npc : Unit
    {
        public Npc(Culture.Unit cltUnit) : base(cltUnit)
        {
        }

        public override string Name()
        {
            NpcData npcData = NpcHash.GetUnit(CltUnit.RoleInfo.classes);
            string name = MonsterHash.GetUnit(npcData.monster_id).name;
            return Language.GetStr(name);
        }
    }
}
