/*
 * Builds a character preview as an Entity. One Init takes a class, gender, hair and equipment list
 * and instantiates the clothes body, mounted equipment and hair ahead of time. The other takes
 * MiscRoleModelData and a rotate image for the creation screen. OnLoadModel picks an animator
 * controller, applies the data's hair on the misc path, raises a camera found under the model
 * above the main camera and sets the whole model to the "Role" layer. OnModelCreate swaps in the
 * clothes body, attaches stored parts to mount points and starts fight idle, and Update hands the
 * view back once ShowIdle plays.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic;
using Lannono.Logic.Culture;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.View;
using Lannono.View.Fight;
using UnityEngine;
using Role = Lannono.Logic.Culture.Role;

namespace Lannono.UI.Login
{
    public class RoleModel : Entity
    {
        /// <summary>
        /// Parts waiting to be attached, keyed by mount point; AddPart keeps only the first part
        /// stored for each mount.
        /// </summary>
        private readonly Dictionary<UnitMount, Transform> _mounts = new Dictionary<UnitMount, Transform>();
        protected Role _role;
        private Transform _clothes;
        private RuntimeAnimatorController _rac;
        private Animator _animator;
        private MiscRoleModelData _miscRole;
        private Transform _hairTf;
        private Transform _hairPos;
        RotateModelRawImage _rmri;
        /// <summary>
        /// Set once and never reset, so OnModelCreate does its work at most once per RoleModel.
        /// </summary>
        private bool _bstart = false;//改变动画，导致二次start

        protected override void OnModelCreate()
        {
            if (_bstart) return;
            _bstart = true;
            base.OnModelCreate();
            if (_clothes != null)
            {
                // DestroyImmediate removes the loaded model at once, so it is no longer among the
                // root's children that AttachPart searches for mount points.
                DestroyImmediate(ModelTf.gameObject);
                ModelTf = _clothes;
                Utils.SetParent(transform, ModelTf);
            }

            foreach (var pair in _mounts)
            {
                AttachPart(pair.Key, pair.Value);
            }

            // The animator is taken from ModelTf after any clothes swap, so it belongs to the body
            // that is actually shown.
            _animator = ModelTf.GetComponent<Animator>();
            _animator.SetBool(AnimatorParamName.IsFighting, true);
            _animator.Play(AnimatorName.FightIdle);
            ModelTf.localScale = Vector3.one;
        }

        public virtual void Init(int dataId, int gender, int hair, List<EquipPosLevel> equips)
        {
            // _role must exist before Clothing, which reads _role.RoleInfo.classes to map
            // equipment to mount points.
            _role = new Role {RoleInfo = new RoleInfo {classes = dataId, gender = gender}};

            Clothing(equips, gender, hair);
            SetLogicEntity(null);
        }

        Camera _modelCamera;

        public void Init(MiscRoleModelData miscRole, RotateModelRawImage rmri)
        {
            _miscRole = miscRole;
            _rmri = rmri;
            _role = new Role {RoleInfo = new RoleInfo { classes = miscRole.classes, gender = miscRole.gender } };
            // Clearing the cached head bone makes ChangeHair look it up again inside the new
            // model. This path never calls Clothing, so there are no clothes and no stored parts.
            _hairPos = null;
        }

        public override void Update()
        {
            // All conditions must hold: the model camera is drawn above the main camera, the misc
            // path is in use, and layer 0 of the animator is in ShowIdle. The main camera then
            // takes the model camera's position and rotation, the model camera is turned off,
            // CameraController is reactivated, and rotation is enabled again.
            if (_modelCamera != null)
            {
                if (_modelCamera.depth > SingletonBehaviour<CameraController>.Instance.MainCamera.depth)
                {
                    if (_miscRole != null)
                    {
                        if (_animator != null)
                        {
                            if (_animator.GetCurrentAnimatorStateInfo(0).IsName(AnimatorName.ShowIdle))
                            {
                                _modelCamera.depth = 0;
                                _modelCamera.gameObject.SetActive(false);
                                SingletonBehaviour<CameraController>.Instance.MainCamera.transform.position =
                                    _modelCamera.transform.position;
                                SingletonBehaviour<CameraController>.Instance.MainCamera.transform.rotation =
                                    _modelCamera.transform.rotation;
                                SingletonBehaviour<CameraController>.Instance.gameObject.SetActive(true);
                                if (_rmri != null)
                                {
                                    _rmri.RotateSwitch(true);
                                }
                            }

                        }
                    }
                }
            }
        }

        protected override string OnModelPath()
        {
            var modelName = _role.ModelName();
            if (_miscRole != null)
            {
                // On the misc path, head_icon_model replaces the role's model name, so a value "m"
                // loads "Character/Role/m".
                modelName = _miscRole.head_icon_model;
            }
            return "Character/Role/" + modelName;
        }

        public override void OnLoadModel()
        {
            base.OnLoadModel();
            var data =  _role.Data();
            // A nonzero animator_controller is treated as a class id, and a temporary Role with
            // that id and the same gender supplies the controller path. The misc path overrides
            // this with create_animator. ChangeHair runs only in the branch where
            // animator_controller is 0.
            if (data.animator_controller != 0)
            {
                var newRole = new Role
                {
                    RoleInfo = new RoleInfo
                    {
                        classes = data.animator_controller,
                        gender = _role.RoleInfo.gender
                    }
                };
                var animator = ModelTf.GetComponent<Animator>();
                var path = "Prefabs/" + newRole.ModelName();
                if (_miscRole != null)
                {
                    path = "Prefabs/Character/Role/Animator/" + _miscRole.create_animator;
                }
                animator.runtimeAnimatorController = ResourceMgr.Load<RuntimeAnimatorController>(path);
            }
            else if (_miscRole != null)
            {
                var animator = ModelTf.GetComponent<Animator>();
                var path = "Prefabs/Character/Role/Animator/" + _miscRole.create_animator;
                animator.runtimeAnimatorController = ResourceMgr.Load<RuntimeAnimatorController>(path);
                ChangeHair(_miscRole.head_icon_hair);
            }

            if (_miscRole != null)
            {
                if(ModelTf != null)
                {
                    _animator = ModelTf.GetComponent<Animator>();
                    _modelCamera = Utils.FindComponent<Camera>(ModelTf, "xiangji/Camera");

                    if (_modelCamera != null)
                    {
                        // Depth two above the main camera draws the model camera on top while the
                        // CameraController object is hidden, until Update restores it.
                        _modelCamera.depth = SingletonBehaviour<CameraController>.Instance.MainCamera.depth + 2;
                        SingletonBehaviour<CameraController>.Instance.gameObject.SetActive(false);
                    }
                }
                
            }

            SetChildLayer(ModelTf.transform);
        }

        /// <summary>
        /// Recursively puts the given transform and its whole subtree on the "Role" layer.
        /// </summary>
        private void SetChildLayer(Transform p)
        {
            p.gameObject.layer = LayerMask.NameToLayer("Role");
            for (var i = 0; i < p.childCount; ++i)
            {
                var ii = p.GetChild(i);
                SetChildLayer(ii);
            }
        }

        private void AddPart(UnitMount mount, Transform part)
        {
            // The part is parented under the root right away; OnModelCreate later moves the first
            // stored part for each mount onto its mount point.
            Utils.SetParent(transform, part);
            if (!_mounts.ContainsKey(mount))
            {
                _mounts.Add(mount, part);
            }
        }

        private void AttachPart(UnitMount mount, Transform part)
        {
            var mountName = mount.ToString();
            // Each direct child of the root is checked for its own direct child named after the
            // mount enum member, and the part is moved to the first match.
            for (var i = 0; i < transform.childCount; i++)
            {
                var mountTf = transform.GetChild(i).Find(mountName);
                if (mountTf != null)
                {
                    Utils.SetParent(mountTf, part);
                    SetChildLayer(part);
                    break;
                }
            }
        }

        protected void Clothing(List<EquipPosLevel> equips, int sex, int hair)
        {
            var hasHelmet = false;
            // Only the first Cloth entry is used, as the body that replaces the loaded model.
            foreach (var fl in equips)
            {
                if (fl.pos == (int)EquipWearPos.Cloth)
                {
                    var equipData = DataMgr.Wrapper.EquipHash.GetUnit(fl.data_id);
                    var modelName = equipData.model;
                    // Male data turns "female" into "male"; female data first turns "female" into
                    // "male" and then every "male" into "female", so "a_male" and "a_female" both
                    // become "a_female".
                    if (sex == (int)RoleGender.Male)
                    {
                        modelName = equipData.model.Replace("female", "male");
                    }
                    else if (sex == (int)RoleGender.Female)
                    {
                        modelName = equipData.model.Replace("female", "male").Replace("male", "female");
                    }
                    _clothes = ResourceMgr.Instantiate("Prefabs/Character/Role/" + modelName).transform;
                    ShowEffect((EquipWearPos)fl.pos, _clothes, fl);
                    break;
                }
            }
            // Every non-cloth item with a nonzero mount is instantiated and mapped to a mount
            // point; a helmet suppresses the hair further down.
            foreach (var fl in equips)
            {
                var equipData = DataMgr.Wrapper.EquipHash.GetUnit(fl.data_id);
                if (fl.pos != (int)EquipWearPos.Cloth && equipData.mount != 0)
                {
                    var part = Lannono.View.Base.Utils.GenEquipModel(equipData, sex);
                    var mount = MountMgr.EquipWearPosToUnitMount((EquipWearPos) fl.pos, equipData, true, _role.RoleInfo.classes);
                    if (mount == UnitMount.Helmet)
                    {
                        hasHelmet = true;
                    }
                    // The item mapped to the left shank gets a second copy for the right shank,
                    // each with its own effect.
                    if (mount == UnitMount.LeftShank)//脚
                    {
                        var shank = Lannono.View.Base.Utils.GenEquipModel(equipData, sex);
                        AddPart(UnitMount.RightShank, shank.transform);
                        ShowEffect((EquipWearPos)fl.pos, shank.transform, fl);
                    }
                    AddPart(mount, part.transform);
                    ShowEffect((EquipWearPos)fl.pos, part.transform, fl);
                }
            }
            var hairData = DataMgr.Wrapper.HairHash.GetUnit(hair);
            if (!hasHelmet)
            {
                GameObject hairModel = ResourceMgr.Instantiate("Prefabs/Character/Equip/Hair/" + hairData.model);
                var hairTf = hairModel.transform;
                AddPart(UnitMount.Hair, hairTf);
            }
        }


        /// <summary>
        /// The previous hair is destroyed even if no head bone is found. The bone path is cached
        /// per model, and the new hair is parented to it and put on the "Role" layer.
        /// </summary>
        public void ChangeHair(int hair)
        {
            if (_hairTf != null)
            {
                Destroy(_hairTf.gameObject);
            }
            if (_hairPos == null && ModelTf != null)
            {
                _hairPos = ModelTf.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head/Hair");
            }
            if (_hairPos != null)
            {
                var hairData = DataMgr.Wrapper.HairHash.GetUnit(hair);
                GameObject hairModel = ResourceMgr.Instantiate("Prefabs/Character/Equip/Hair/" + hairData.model);
                _hairTf = hairModel.transform;
                Utils.SetParent(_hairPos, _hairTf);
                SetChildLayer(_hairTf);
            }
        }

        public void SetAnimator(RuntimeAnimatorController rac)
        {
            _rac = rac;
        }

        private void ShowEffect(EquipWearPos equipWearPos, Transform euqip, EquipPosLevel equipPosLevel)
        {
            var equipData = DataMgr.Wrapper.EquipHash.GetUnit(equipPosLevel.data_id);
            // The effect appears only when the item has a refine_effect and its level is at least
            // the misc value "ShowEquipEffectByRefineLV". The folder name is the wear-position
            // enum member's name without its first three characters.
            if (equipData.refine_effect != string.Empty)
            {
                var showEffectLv = DataMgr.Wrapper.MiscHash.GetUnit("ShowEquipEffectByRefineLV").value;
                if (equipPosLevel.level >= showEffectLv)
                {
                    var model = ResourceMgr.Instantiate("Prefabs/FX/Equip/" + equipWearPos.ToString().Substring(3) + "/" + equipData.refine_effect);
                    Utils.SetParent(euqip, model.transform);
                }
            }
        }
    }
}
