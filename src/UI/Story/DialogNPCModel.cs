/*
 * Supplies the model path and scale for a story NPC portrait by resolving the scene entity with
 * this ID to its NPC entry and then its monster entry, prefixing the monster's art path with the
 * NPC character folder and halving the monster's scale.
 */
using Lannono.Base;
using Lannono.Logic.Fight;
using Lannono.Proto.FM;

namespace Lannono.UI.Story
{
    class DialogNPCModel : StoryRawImageRoleModel
    {
        protected override string OnModelPath()
        {
           Entity unit = Singleton<Lannono.Logic.Fight.Scene>.Instance.Unit(ID);
            NpcData npcData = DataMgr.Wrapper.NpcHash.GetUnit(unit.DataId);
            MonsterData monData = DataMgr.Wrapper.MonsterHash.GetUnit(npcData.monster_id);
            return "Character/NPC/" + monData.art_path;
        }

        protected override float OnScale()
        {
            Entity unit = Singleton<Lannono.Logic.Fight.Scene>.Instance.Unit(ID);
            NpcData npcData = DataMgr.Wrapper.NpcHash.GetUnit(unit.DataId);
            return DataMgr.Wrapper.MonsterHash.GetUnit(npcData.monster_id).scale * 0.5f;
        }
    }
}
