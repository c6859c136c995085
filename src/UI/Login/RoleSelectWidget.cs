/*
 * Role-selection screen of the login flow. Awake wires the start button, which sends an enter
 * request with the player's selected role id and _curSelectRole. It also wires the exit button,
 * which pops the layout and sends a logout request. Init then fills one tab per login role,
 * preselects the active role and turns the remaining tabs into create-role slots. OnRoleSelect
 * resizes the tab, records the choice on Player and rebuilds the 3D preview model. _rmri is
 * attached to that model so it can be rotated.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic.Login;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.UI;
using Lannono.View;

namespace Lannono.UI.Login
{
    public class RoleSelectWidget : Widget<RoleSelectWidget>
    {
        public override void Awake()
        {
            _rmri = transform.Find("modelCollider").gameObject.AddComponent<RotateModelRawImage>();

            Utils.FindComponent<Button>(transform, "start").onClick.AddListener(() =>
            {
                Lannono.Base.Singleton<Lannono.Logic.Login.Login>.Instance.EnterReq(Lannono.Base.Singleton<Lannono.Logic.Login.Player>.Instance
                    ._playerSelectRole, _curSelectRole);
            });
            Utils.FindComponent<Button>(transform, "exit").onClick.AddListener(() =>
            {
                PopLayout();
                Lannono.Base.Singleton<Lannono.Logic.Login.Login>.Instance.LogoutReq();
            });

            SingletonBehaviour<CameraController>.Instance.gameObject.SetActive(true);
            _rmri.RotateSwitch(true);
            Init();
        }

        /// <summary>
        /// There must be no more login roles than children under "roles", because each role takes
        /// the tab with the same index.
        /// </summary>
        private void Init()
        {
            var roles = Singleton<Player>.Instance._loginRoleList;
            var roleTabs = transform.Find("roles");
            var maxCount = roleTabs.childCount;
            for (int i = 0; i < roles.Count; i++)
            {
                var role = roles[i];
                var roleTab = roleTabs.GetChild(i);
                var toggle = roleTab.GetComponent<Toggle>();
                // The active role is selected by calling OnRoleSelect directly, because its
                // listener is only added after isOn is set.
                if (role.id == Singleton<Player>.Instance.active_role_id)
                {
                    toggle.isOn = true;
                    OnRoleSelect(true, roleTab.gameObject, role);
                }

                toggle.onValueChanged.AddListener(
                    (isOn) => { OnRoleSelect(isOn, roleTab.gameObject, role); });
                var roleInfo = roleTab.Find("role");
                roleInfo.gameObject.SetActive(true);
                Utils.FindComponent<Text>(roleInfo, "name").text = role.name;
                var data = DataMgr.Wrapper.Career.GetUnit(role.classes);
                Utils.FindComponent<Image>(roleInfo, "name/Image").sprite = ResourceMgr.LoadSprite(
                    "Login/RoleCreate/Icon/" + data.class_icon + "_03");
                // Casting to RoleRace and RoleGender makes the sprite path use the enum member
                // names, in the form Scene/Head/<race>_<gender>.
                Utils.FindComponent<Image>(roleInfo, "head").sprite = ResourceMgr.LoadSprite("Scene/Head/" +
                                                                                  (RoleRace) data.race + "_" +
                                                                                  (RoleGender) role.gender);
                Utils.FindComponent<Text>(roleInfo, "lv/text").text = role.level.ToString();
                Utils.FindComponent<Text>(roleInfo, "lv/job").text = DataMgr.Wrapper.Language.GetStr(data.name);
            }

            for (int i = roles.Count; i < maxCount; i++)
            {
                var roleTab = roleTabs.GetChild(i);
                roleTab.Find("empty").gameObject.SetActive(true);
                var toggle = roleTab.GetComponent<Toggle>();
                // This listener ignores isOn, so any value change on an empty slot opens role
                // creation.
                toggle.onValueChanged.AddListener((isOn) => { CreateRole(); });
            }
        }

        private void PointDown(GameObject go)
        {
            go.transform.Find("empty").Find("Mask").gameObject.SetActive(false);
        }

        private void PointUP(GameObject go)
        {
            go.transform.Find("empty").Find("Mask").gameObject.SetActive(true);
        }

        private void CreateRole()
        {
            // The selection layout is popped before RoleCreateWidget is pushed, so the creation
            // screen replaces this one.
            PopLayout();
            var widget = Widget<RoleCreateWidget>.Create();
            widget.PushLayoutEX();
            widget.isSelectRoleOn = true;
        }

        #region role.model

        private RoleModel _curRole;
        private RotateModelRawImage _rmri;
        private LoginRoleInfo _curSelectRole;

        /// <summary>
        /// Runs for both selection and deselection, and each call clears and rebuilds the preview
        /// and the Player fields from the given role, so the last call decides what is shown.
        /// Selected tabs use font 20, a head of 100 and a job icon of 36; unselected tabs use 18,
        /// 80 and 24.
        /// </summary>
        private void OnRoleSelect(bool isOn, GameObject roleGO, LoginRoleInfo role)
        {
            var choice = roleGO.transform.Find("choice");
            choice.gameObject.SetActive(isOn);
            var choiceS = 20;
            var unChoiceS = 18;
            var choiceIS = 100f;
            var unChoiceIS = 80f;
            var choicejS = 36f; //职业
            var unChoicejS = 24f;

            var fsize = 0;
            var imagesize = 0f;
            var jobimagesize = 0f;
            if (isOn)
            {
                fsize = choiceS;
                imagesize = choiceIS;
                jobimagesize = choicejS;
            }
            else
            {
                fsize = unChoiceS;
                imagesize = unChoiceIS;
                jobimagesize = unChoicejS;
            }

            if (_curRole != null)
            {
                ClearModel();
            }

            _curSelectRole = role;

            var effect = choice.transform.Find("fx");
            // The selection effect is loaded only once per tab; later calls find it already under
            // fx.
            if (effect.childCount == 0)
            {
                var effectData = DataMgr.Wrapper.UiEffectHash.GetUnit("ui_login_role_select_tab");
                Utils.ShowUIEffect(effect.gameObject, effectData.fx_path);
            }

            Utils.FindComponent<Text>(roleGO.transform, "role/name").fontSize = fsize;
            Utils.FindComponent<Text>(roleGO.transform, "role/lv/text").fontSize = fsize;
            Utils.FindComponent<Text>(roleGO.transform, "role/lv/job").fontSize = fsize;
            Utils.FindComponent<Text>(roleGO.transform, "role/lv").fontSize = fsize;

            roleGO.transform.Find("role/head").GetComponent<RectTransform>().sizeDelta = new Vector2(imagesize, imagesize);
            roleGO.transform.Find("role/name/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(jobimagesize, jobimagesize);
                
            Singleton<Player>.Instance._playerSelectRole = role.id;
            Singleton<Player>.Instance._playerSelectJobType = (RoleClassesType) role.classes;
            Singleton<Player>.Instance._playerSelectgender = role.gender;

            var data2 = DataMgr.Wrapper.MiscRoleModelHash.GetData(role.classes, role.gender);

            // *****3D SHOW*****
            var roleModelPoint = GameObject.Find("roleModelPoint").transform;

            // The preview object is placed at roleModelPoint and turned 180 degrees about Y. It is
            // handed to _rmri before the RoleModel is built on it.
            var role3DShow = new GameObject("MainRole").transform;
            _rmri.Init(role3DShow.gameObject, null, false);
            var pos = roleModelPoint.position;
            role3DShow.position = pos;
            role3DShow.rotation = Quaternion.Euler(0, 180, 0);
            _curRole = new RoleModel();
            _curRole.SetGameObject(role3DShow.gameObject);

            _curRole.Init(role.classes, role.gender, role.hair, role.equip_pos_ids);
            _curRole.SetLogicEntity(null);
            // The scale comes from the per-class, per-gender model data, so different classes and
            // genders can show at different sizes.
            role3DShow.localScale = Vector3.one * data2.create_scale;
            Login.SetMainCamera();
            var data = DataMgr.Wrapper.Career.GetUnit(role.classes);
            Utils.FindComponent<Text>(transform, "JobInfo/Text").text = DataMgr.Wrapper.Language.GetStr(data.desc);
            // The title uses the class name key with "_create" appended, unlike the tab label,
            // which uses the bare name key.
            Utils.FindComponent<Text>(transform, "JobInfo/title").text = DataMgr.Wrapper.Language.GetStr(data.name + "_create");
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            ClearModel();
        }

        /// <summary>
        /// The null check makes this harmless when no role was ever selected and from both
        /// OnRoleSelect and OnDestroy.
        /// </summary>
        private void ClearModel()
        {
            if (_curRole == null)
            {
                return;
            }

            _curRole.Close();
            _curRole = null;
        }

        #endregion
    }
}
