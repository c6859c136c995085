/*
 * Monster version of a server-driven role. Its name and its attack, die and hurt audio paths come
 * from its MonsterHash row, and its death raises MonsterDie with its data id. Every server move
 * also changes the battle state using the configured MoveSpeed.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Net;
using UnityEngine;

namespace Lannono.Logic.Fight
{
    public class Monster : Role
    {
        public Monster(Culture.Unit cltUnit) : base(cltUnit)
        {
        }

        /// <summary>
        /// Looks the row up by RoleInfo.classes, while the audio paths use DataId.
        /// </summary>
        public override string Name()
        {
            string name = MonsterHash.GetUnit(CltUnit.RoleInfo.classes).name;
            return Language.GetStr(name);
        }

        /// <summary>
        /// The destination is left unchanged; only the battle-state event is sent, carrying the
        /// configured speed and 1.
        /// </summary>
        protected override void OnDestPos(ref Vector3 destPos, bool isPursue)
        {
            int moveSpeed = MiscHash.GetUnit("MoveSpeed").value;
            EvtDispatcher.Dispatch((int) GameEventType.ChangeBattleState,
                new BattleStateSetContext(moveSpeed, 1), Id);
        }

        public override string OnAttackAudioPath()
        {
            var unit = MonsterHash.GetUnit(DataId);
            return "Audio/Effect/Monster/" + unit.attack_audio_path;
        }

        public override string OnDieAudioPath()
        {
            var unit = MonsterHash.GetUnit(DataId);
            return "Audio/Effect/Monster/" + unit.die_audio_path;
        }

        public override string OnHurtAudioPath()
        {
            var unit = MonsterHash.GetUnit(DataId);
            return "Audio/Effect/Monster/" + unit.hurt_audio_path;
        }

        protected override void SendUnitDieEvt()
        {
            EvtDispatcher.Dispatch((int) GameEventType.MonsterDie, DataId);
        }
    }
}
