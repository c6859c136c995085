/*
 * Scene view of a role in fights, built on the view Unit base. On model creation it sets the
 * layer; for non-default roles it also subscribes to fly text events and initialises the mount
 * manager, and OnDestroy undoes both. The model path comes from distort data, equipped clothes or
 * the unit's own model name. Move and animation speed are scaled from table values, attacks show a
 * colored weapon trail, and hits choose a fly text prefab.
 */
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.View.Base;
using Lannono.View.WeaponTrail;
using Herm;
using Lannono.Base;
using Lannono.Logic;
using Lannono.Logic.Culture;
using Lannono.Proto.FM;

namespace Lannono.View.Fight
{
    public class Actor : Unit
    {
        private MountMgr _mountMgr = new MountMgr();

        protected override Flag GetFlag()
        {
            return UnitFlag.Create<RoleFlag>(this);
        }

        protected override void OnModelCreate()
        {
            base.OnModelCreate();
            
            // The layer comes from GetLayerName, so subclasses can put their models on another
            // layer.
            transform.SetLayer(GetLayerName());
            
            if (!_isDefualtRole) {
                var role = FightUnit.CltUnit as Logic.Culture.Role;
                // The registration is keyed by this entity's id; OnDestroy removes it with the
                // same key and handler.
                EvtDispatcher.Register(Events.UnitShowFlyText, ShowFlayText, LogicEntity.Id);
                _mountMgr.Init(LogicEntity, role, ModelTf);
            }
        }

        protected virtual string GetLayerName()
        {
            return global::LayerName.Role ;
        }

        public void AttachPart(UnitMount mount, UnityEngine.Transform part)
        {
            _mountMgr.AttachPart(mount, part);
        }

        protected override string RootName()
        {
            return "Roles";
        }

        protected override float OnScale()
        {
            // The table value is in ten-thousandths: 10000 gives scale 1.0.
            return MiscHash.GetUnit("UnitScale").value / 10000f;
        }

        public override void SetMoveSpeed(float msPer)
        {
            var speed = MiscHash.GetUnit("MoveSpeed").value;
            // msPer is also in ten-thousandths: a base of 5 with msPer 12000 gives 6. Animator
            // speed follows the same ratio only for non-default roles.
            NavMeshAgent.speed = speed * msPer / 10000f;

            if(!_isDefualtRole) {
                _animator.speed = msPer / 10000f;
            }
        }
        protected override void IsBattleOff()
        {
            _mountMgr.IsBattleOff();
        }

        protected override void IsBattleOn()
        {
            _mountMgr.IsBattleOn();
        }

        protected override string OnModelPath()
        {
            var path = "Character/Role/";
            var role = FightUnit.CltUnit as Logic.Culture.Role;
            // Distort takes precedence over equipment; otherwise nonzero clothes replace the
            // default model path.
            if (LogicEntity.Distort) {
                var distortData = DistortHash.GetData(role.RoleInfo.classes, role.RoleInfo.gender);
                return path + distortData.clothes_name;
            }

            var clothesId = role.EquipBar.Clothes();
            path += FightUnit.CltUnit.ModelName();
            if (clothesId != 0) {
                var clothesData = DataMgr.Wrapper.EquipHash.GetUnit(clothesId);
                if (FightUnit.CltUnit.IsMale()) {
                    path = "Character/Role/" + clothesData.model;
                } else {
                    // For non-male units, every "female" first becomes "male", then every "male"
                    // becomes "female", so both "male_x" and "female_x" end up as "female_x".
                    path = "Character/Role/" + clothesData.model.Replace("female", "male").Replace("male", "female");
                }
            }

            return path;
        }


        protected override string AnimatorControllerPath()
        {
            return FightUnit.CltUnit.AnimatorControllerName();
        }

        protected override void OnAttack(object param)
        {
            var value = param as Context;
            var data = PhaseTrailHash.GetUnit(value.Phase.id, false);
            // The trail color is read as RGBA from four table entries; the trail stops emitting
            // when a one-shot timer of data.peroid fires.
            if (data != null) {
                var trail = ModelTf.GetComponentInChildren<MeleeWeaponTrail>();
                if (trail != null) {
                    trail.Emit = true;
                    var c = new UnityEngine.Color(data.trail_color[0], data.trail_color[1], data.trail_color[2], data.trail_color[3]);
                    UnityEngine.Color[] color1 = { c };
                    trail.SetTailColor(color1);
                    TimerHeap.CreateTimer(data.peroid, (p) => { trail.Emit = false; }, null, false);
                }
            }

            base.OnAttack(param);
        }

        protected override void OnHurt(object param)
        {
            base.OnHurt(param);
            var context = param as HurtContext;
            // Hits with FlyText unset show nothing; the UnitShowFlyText event also calls
            // ShowFlayText.
            if (!context.FlyText)
                return;
            ShowFlayText(context.HitInfo);
        }

        private FlyTextType prefab;

        protected void ShowFlayText(object obj)
        {
            var info = obj as HitInfo;
            var _hurt = info.damage;
            // For other units the prefab field advances on each call to its int value plus 1, mod
            // 3, except that OtherFlyLeft is followed by OtherFlyRight. The field persists between
            // calls. The main role always uses SelfFly.
            if(RoleHash.MainRole.Id != FightUnit.Id) {
                if(prefab != FlyTextType.OtherFlyLeft) {
                    var i = (int)prefab + 1;
                    i %= 3;
                    prefab = (FlyTextType)i;
                }
                else {
                    prefab = FlyTextType.OtherFlyRight;
                }

            }
            else {
                prefab = FlyTextType.SelfFly;
            }
            FlyTextMgr.Instance.ShowFlyText(prefab,ModelTf, info);
        }

        public override void OnDestroy()
        {
            // Only non-default roles registered the event and set up mounts, so only they undo
            // that; the manager is set to null after Destroy.
            if(!_isDefualtRole) {
                EvtDispatcher.Remove(Events.UnitShowFlyText, ShowFlayText, LogicEntity.Id);
                _mountMgr.Destroy();
                _mountMgr = null;
            }
            base.OnDestroy();
        }
    }
}
