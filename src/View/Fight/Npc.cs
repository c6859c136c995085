/*
 * Shows an NPC whose model and scale come from the NPC and monster tables, with two quest signs
 * that follow the main role's quest state. Clicks become a walk-and-talk sequence: a first click
 * only selects the NPC, and a click while selected sends the main role walking to it. On arrival
 * OnNpcMenu opens the talk if the role is close enough. NPCFlag supplies the name plate with the
 * NPC's tag text.
 */
using UnityEngine;

using Lannono.Base;

using Lannono.View.Base;
using Lannono.Proto.FM;
using Lannono.Proto.CS;

using Lannono.Logic.Target;
using Lannono.Logic;

namespace Lannono.View.Fight
{
    public class Npc : Unit
    {
        bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
        }

        private Transform _sign1;
        private Transform _sign2;

        int _selectedQuestId = -1;

        protected override void OnModelCreate()
        {
            // Clicks on this unit call MoveToNPC; OnDestroy removes the registration.
            Singleton<InputManager>.Instance.Register(this, null, MoveToNPC);

            base.OnModelCreate();

            Utils.SetLayer(transform, LayerName.Role);

            NpcData dNpc = DataMgr.Wrapper.NpcHash.GetUnit(FightUnit.DataId);
            MiscData mdata = DataMgr.Wrapper.MiscHash.GetUnit("MoveSpeed");

            NavMeshAgent.speed = mdata.value;

            // Any quest change re-evaluates both signs; the events are registered with key 0, and
            // OnDestroy removes the same four.
            EvtDispatcher.Register((int)EvtType.QuestNew, ModifySign, 0);
            EvtDispatcher.Register((int)EvtType.QuestAccept, ModifySign, 0);
            EvtDispatcher.Register((int)EvtType.QuestComplete, ModifySign, 0);
            EvtDispatcher.Register((int)EvtType.QuestCommit, ModifySign, 0);

            _sign1 = CreateSign(40010001);//快速接任务
            _sign2 = CreateSign(40010002);//快速交任务

            // Syncs the signs once with the quest state at creation.
            ModifySign(0);
        }

        /// <summary>
        /// Instantiates the effect prefab and hangs it on the model child named after the effect's
        /// configured mount.
        /// </summary>
        private Transform CreateSign(int effectID)
        {
            EffectData dEffect = DataMgr.Wrapper.EffectHash.GetUnit(effectID);
            GameObject sign = ResourceMgr.Instantiate("Prefabs/FX/" + dEffect.path);
            UnitMount mount = (UnitMount)dEffect.mount;
            ModelTf.Find(mount.ToString()).SetParent2(sign.transform);
            Utils.SetLayer(sign.transform, LayerName.Role);
            return sign.transform;
        }

        protected override Flag GetFlag()
        {
            return UnitFlag.Create<NPCFlag>(this);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            Singleton<InputManager>.Instance.Remove(this);
            
            EvtDispatcher.Remove((int)EvtType.QuestNew, ModifySign, 0);
            EvtDispatcher.Remove((int)EvtType.QuestAccept, ModifySign, 0);
            EvtDispatcher.Remove((int)EvtType.QuestComplete, ModifySign, 0);
            EvtDispatcher.Remove((int)EvtType.QuestCommit, ModifySign, 0);
        }

        protected override string RootName()
        {
            return "Npcs";
        }

        protected override string OnModelPath()
        {
            NpcData dNpc = DataMgr.Wrapper.NpcHash.GetUnit(FightUnit.DataId);
            MonsterData dMonster = DataMgr.Wrapper.MonsterHash.GetUnit(dNpc.monster_id);

            return "Character/NPC/" + dMonster.art_path;
        }

        protected override float OnScale()
        {
            NpcData dNpc = DataMgr.Wrapper.NpcHash.GetUnit(FightUnit.DataId);
            MonsterData dMonster = DataMgr.Wrapper.MonsterHash.GetUnit(dNpc.monster_id);

            // A monster scale of 2, for example, gives a unit scale of 1.
            return dMonster.scale * 0.5f;
        }

        /// <summary>
        /// Opens the talk only for a selected NPC within npc_approached_distance of the main role:
        /// it sends an NPCTalk notification through QuestHash, dispatches NPCTalk locally with the
        /// NPC data id, and clears the selection so the next click selects again.
        /// </summary>
        public void OnNpcMenu()
        {
            if (_isSelected)
            {
                float dis = Vector3.Distance(SingletonBehaviour<Scene>.Instance.MainRole.transform.position, transform.position);
                MiscData mdata = DataMgr.Wrapper.MiscHash.GetUnit("npc_approached_distance");
                int dis2 = mdata.value;
                if (dis < dis2)
                {
                    QuestHash.SendEvtNtf(EvtType.NPCTalk, FightUnit.DataId, 1);
                    EvtDispatcher.Dispatch((int)EvtType.NPCTalk, FightUnit.DataId);
                    _isSelected = false;
                    _selectedQuestId = -1;
                }
            }
        }

        /// <summary>
        /// The walk stops within 1.0 units and calls OnNpcMenu on arrival, which rechecks selection
        /// and distance.
        /// </summary>
        void MoveToNPC(HotFixBase target)
        {
            if (_isSelected)
            {
                Singleton<Logic.Fight.Scene>.Instance.MainRole.AutoMove(transform.position, 1.0f, OnNpcMenu);
            }
            else
            {
                _isSelected = true;
            }
        }

        /// <summary>
        /// Selecting from code opens the talk at once if the main role is already close enough;
        /// otherwise only the selection is kept.
        /// </summary>
        public void SetNPCSelected(bool selected, int questId = -1)
        {
            _isSelected = selected;
            _selectedQuestId = questId;
            if (_isSelected)
            {
                OnNpcMenu();
            }
        }

        /// <summary>
        /// Each sign is active exactly when the main role can accept, or hand in, a quest at this
        /// NPC's data id.
        /// </summary>
        private void ModifySign(object param)
        {
            RoleQuests dRoleQuests = Helper.MainRole.Quests;
            if (dRoleQuests.CanAcceptNPC(LogicEntity.DataId))
            {
                _sign1.gameObject.SetActive(true);
            }
            else
            {
                _sign1.gameObject.SetActive(false);
            }

            if (dRoleQuests.CanPayNPC(LogicEntity.DataId))
            {
                _sign2.gameObject.SetActive(true);
            }
            else
            {
                _sign2.gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Name plate for an NPC: the guild line shows the NPC's tag text from the language table, and
    /// the name colour string comes from the ui_npc_name_normal entry.
    /// </summary>
    public class NPCFlag : UnitFlag
    {
        protected override void OnInit()
        {
            base.OnInit();
            _guildText.gameObject.SetActive(true);
            
            NpcData data = DataMgr.Wrapper.NpcHash.GetUnit(_unit.LogicEntity.DataId);
            _guildText.text = DataMgr.Wrapper.Language.GetStr(data.npc_tag);
        }

        protected override string GetColor()
        {
            return DataMgr.Wrapper.Language.GetStr("ui_npc_name_normal");
        }
    }
}
