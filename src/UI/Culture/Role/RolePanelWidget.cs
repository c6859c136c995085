/*
 * Shows a role's combat power and a cloned 3D model of the role, reading attributes and info from
 * the role cache by RoleId. OnRefresh, which runs on enable and from ResetCamera for this panel's
 * role, builds the model each time. OnDisable and OnDestroy destroy the clone, so the model exists
 * only while the panel is shown.
 */
using Lannono.Base;
using Lannono.Logic.Culture;
using Lannono.DataMgr;
using Lannono.Logic.Fight;
using Lannono.Logic.Login;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CRole = Lannono.Logic.Culture.Role;

namespace Lannono.UI.Culture.Role
{
    public class RolePanelWidget : Widget<RolePanelWidget>
    {
        public enum RolePanleType
        {
            RPTMainRole = 1,
            RPTOtherRole = 2
        }

        public RolePanleType PanleType { get; set; }
        public ulong RoleId { get; set; }

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>()
            {
                2604,
                2606,

                2032
            });
        }

        Text _combatPower;

        public override void Awake()
        {
            // rolePos and the clone helper are set here because OnRefresh and InitRoleModel use
            // both.
            _combatPower = Utils.FindComponent<Text>(transform, "FightPower/TextValue");
            rolePos = transform.Find("mask/imgOld/rolePos").gameObject;
            _cloneRoleModel = new Common.CloneRolePanleModel();
        }

        RoleAttr GetRoleAttr()
        {
            CRole role = RoleHash.Get(RoleId);
            return role == null ? null : role.RoleAttr;
        }

        RoleInfo GetRoleInfo()
        {
            CRole role = RoleHash.Get(RoleId);
            return role == null ? null : role.RoleInfo;
        }

        Dictionary<int, EquipGridInfo> GetGrids()
        {
            // Keyed by wear position, with amulet slots left out. Two entries with the same
            // position would make Dictionary.Add throw.
            Dictionary<int, EquipGridInfo> dic = new Dictionary<int, EquipGridInfo>();
            CRole role = RoleHash.Get(RoleId);
            if (role != null)
            {
                foreach (EquipGridInfo info in role.EquipBar.GetValues())
                {
                    if (!EquipBarHash.IsValidAmuletPos(info.wear_pos))
                        dic.Add(info.wear_pos, info);
                }
            }

            return dic;
        }

        protected override void OnRefresh()
        {
            RoleAttr roleAttr = GetRoleAttr();
            // With no cached role, the panel keeps its old text and builds no model.
            if (roleAttr == null) return;
            
            _combatPower.text = roleAttr.fight_power.ToString();
            InitRoleModel();
        }

        private void InitRoleModel()
        {
            _cloneRoleModel.Init(RoleId, rolePos.transform);
            // Scale comes from the model config for the role's class and gender.
            MiscRoleModelData config = DataMgr.Wrapper.MiscRoleModelHash.GetData(GetRoleInfo().classes, GetRoleInfo().gender);
            Transform transform = _cloneRoleModel.GetModelTF();
            Utils.SetParent(rolePos.transform, transform);
            Vector3 tmpPos = transform.localPosition;
            // The model is pushed 200 units back along local z, turned 180 degrees about the up
            // axis, and scaled by bag_scale times 100, so a bag_scale of 1.5 gives 150.
            tmpPos.z = tmpPos.z - 200;
            transform.localPosition = tmpPos;
            transform.Rotate(Vector3.up * 180);
            transform.localScale = Vector3.one * config.bag_scale * 100f;
        }

        public override void OnEnable()
        {
            OnRefresh();
        }

        Common.CloneRolePanleModel _cloneRoleModel;

        GameObject rolePos;

        public override void OnDestroy()
        {
            base.OnDestroy();
            _cloneRoleModel.Destroy();
        }

        void ResetCamera(object obj)
        {
            // Refreshes only while the panel's object is active and the passed id equals RoleId;
            // obj is unboxed as a ulong.
            if (gameObject.activeSelf && (ulong)obj == RoleId)
            {
                OnRefresh();
            }
        }

        public override void OnDisable()
        {
            // Destroying on disable pairs with OnEnable, which rebuilds the model through
            // OnRefresh.
            _cloneRoleModel.Destroy();
        }
    }
}
