/*
 * Story character entity: its model is put on the Story layer and scaled by its head-data entry,
 * and its model path is chosen from ModelID.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Proto.FM;
using Lannono.View.Fight;
using UnityEngine;
using EvtType = Lannono.Logic.EvtType;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Story
{
    public class StoryRole : Entity
    {
        public int ModelID { get; set; }

        protected override void OnModelCreate()
        {
            base.OnModelCreate();
            ModelTf.gameObject.layer = LayerMask.NameToLayer("Story");
            // Only direct children are moved to the layer; deeper descendants keep their own.
            for (int i = 0; i < ModelTf.childCount; i++)
            {
                ModelTf.GetChild(i).gameObject.layer = LayerMask.NameToLayer("Story");
            }
            EvtDispatcher.Dispatch(EvtType.CharCreate);
            MonsterHeadData md = Wrapper.MonsterHeadHash.GetUnit(ModelID, false);
            if (md != null)
            {
                // Scale is left unchanged when ModelID has no head-data entry.
                ModelTf.transform.localScale = Vector3.one * md.rawimage_scale;
            }
        }

        protected override string OnModelPath()
        {
            string path = "";
            if (Wrapper.NpcHash.GetUnit(ModelID, false) != null)
                path = "Character/NPC/";
            else
                path = "Character/Monster/";
            // The art path always comes from MonsterHash, so ModelID needs a monster entry even
            // when the NPC folder is chosen.
            MonsterData monsterData = Wrapper.MonsterHash.GetUnit(ModelID, false);
            return path + monsterData.art_path;
        }
    }
}
