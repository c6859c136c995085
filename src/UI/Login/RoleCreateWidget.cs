/*
 * Drives the character-creation screen. Awake caches the input and text fields, registers for the
 * creation-success event and shows the first career. It then builds the gender toggles and one tab
 * per career. Choosing a career or a gender clears the current hair, rebuilds the hair list for
 * that race and gender (which selects the first entry), and rebuilds the 3D preview through
 * RoleModel, while choosing a hair only swaps the hair on the existing model. The create button
 * sends career id, gender, hair id and name through Player; the success event closes the widget,
 * and OnDestroy unregisters the event and closes the model.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic;
using Lannono.Logic.Login;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.View;
using Lannono.View.Fight;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Login
{
    public class RoleCreateWidget : Widget<RoleCreateWidget>
    {
        private InputField _roleName;
        private Proto.FM.ClassesData _curClasses;
        private Proto.FM.HairData _curHair;
        private Text _classesTitle;
        private Text _classesDesc;
        private Transform _classesList;
        /// <summary>
        /// Gender code used for hair lookup, model data and the create request. The male toggle
        /// passes 1 and the female toggle passes 2, and the male toggle is switched on at start, so
        /// this default matches the screen.
        /// </summary>
        private int _curSex = 1;

        /// <summary>
        /// Chooses what Back does: true reopens role selection, false sends a logout request.
        /// </summary>
        public bool isSelectRoleOn;
        private RoleModel _mainRole;
        /// <summary>
        /// Added to the modelCollider object once in Awake and handed to every preview model;
        /// ShowRoleModel turns rotation off and RoleModel.Update turns it back on.
        /// </summary>
        private RotateModelRawImage _rmri;

        private GameObject _effect;

        public override void Awake()
        {
            _roleName = Utils.FindComponent<InputField>(transform, "InputName");
            _rmri = transform.Find("modelCollider").gameObject.AddComponent<RotateModelRawImage>();
            _classesTitle = Utils.FindComponent<Text>(transform, "JobInfo/title");
            _classesDesc = Utils.FindComponent<Text>(transform, "JobInfo/Text");
            _classesList = transform.Find("JobList/content");
            EvtDispatcher.Register((int)EvtType.RoleCreateSuccess, RoleCreateSuccess);

            // Takes only the first career so that _curClasses is set before Init runs, because
            // switching the male toggle on can fire SexChange, and InitHairStyle reads
            // _curClasses.race.
            foreach (var classes in DataMgr.Wrapper.Career.GetUnits())
            {
                SetClassesInfo(classes);
                break;
            }
            Init();
        }

        private void Init()
        {
            var male = Utils.FindComponent<Toggle>(transform, "Sex/Choice/male");
            Utils.SetToggleChoiceFX(male, "Prefabs/FX/UI/Uitx_login_10009_gender");
            male.onValueChanged.AddListener(isOn =>{if (isOn){SexChange(1);}});
            // Set after the listener is added, so if this changes the toggle's state it fires
            // SexChange(1) and rebuilds the hair list and model.
            male.isOn = true;
            var female = Utils.FindComponent<Toggle>(transform, "Sex/Choice/female");
            Utils.SetToggleChoiceFX(female, "Prefabs/FX/UI/Uitx_login_10009_gender");
            female.onValueChanged.AddListener(isOn => { if (isOn) { SexChange(2); } });
            Utils.FindComponent<Button>(transform, "exit").onClick.AddListener(Back);
            var createRole = Utils.FindComponent<Button>(transform, "Create");
            createRole.onClick.AddListener(CreateRole);
            createRole.interactable = true;
            Utils.FindComponent<Text>(_roleName.transform, "Placeholder").text = DataMgr.Wrapper.Language.GetStr("ui_login_inputname");
            AddClassButton();
        }

        void SexChange(int sex)
        {
            _curSex = sex;
            _curHair = null;
            InitHairStyle();
            ShowRoleModel();
        }

        private void AddClassButton()
        {
            // Only the first open career gets its tab switched on here, which fires its listener
            // and calls SetClassesInfo again; closed careers skip ahead via continue, so they can
            // never be first.
            var isFrist = true;
            foreach (var classes in DataMgr.Wrapper.Career.GetUnits())
            {
                var t = ResourceMgr.Instantiate("Prefabs/UI/Login/JobTab");
                Utils.SetParent(_classesList, t.transform);
                Utils.FindComponent<Text>(t.transform, "Text").text = DataMgr.Wrapper.Language.GetStr(classes.name);
                // The _02 sprite is shown when the tab is chosen and the _01 sprite when it is
                // not.
                var showIcon = ResourceMgr.LoadSprite("Login/RoleCreate/Icon/" + classes.class_icon + "_02");
                var hideIcon = ResourceMgr.LoadSprite("Login/RoleCreate/Icon/" + classes.class_icon + "_01");
                Utils.FindComponent<Image>(t.transform, "choice").sprite = showIcon;
                Utils.FindComponent<Image>(t.transform, "nochoice").sprite = hideIcon;

                var tab = t.GetComponent<Toggle>();
                tab.group = _classesList.GetComponent<ToggleGroup>();
                // The effect path ends in "_0" plus the career id, so id 3 gives "..._tb_03".
                string uiScreen = "Prefabs/FX/UI/Uitx_login_10008_tb_0" + classes.id.ToString();
                Utils.SetToggleChoiceFX(tab, uiScreen);

                if (classes.is_open == 0)
                {
                    // A closed career's tab only shows a message; it never calls SetClassesInfo,
                    // so the previously chosen career stays current.
                    tab.onValueChanged.AddListener(isOn =>
                    {
                        if (isOn)
                        {
                            //提示
                            MessageBox.Open(DataMgr.Wrapper.Language.GetStr("ui_rolecreate_noopen"), null,"确认");
                        }
                    });
                    continue;
                }

                tab.onValueChanged.AddListener(isOn =>
                {
                    if (isOn)
                    {
                        SetClassesInfo(classes);
                    }
                });
                if (isFrist)
                {
                    tab.isOn = true;
                    isFrist = false;
                }
            }
        }

        private void InitHairStyle()
        {
            // Hair options depend on both the current career's race and the current gender, which
            // is why career and gender changes both rebuild this list.
            var hairs = DataMgr.Wrapper.HairHash.GetHairs((RoleRace) _curClasses.race, (RoleGender) _curSex);
            var hairList = transform.Find("Hair/Image/Hairs/content");
            Utils.FindComponent<Text>(transform, "Hair/Image/Text").text = DataMgr.Wrapper.Language.GetStr("ui_text_hair");
            // Old hair buttons are removed before rebuilding, so each rebuild shows only the
            // current race and gender.
            Utils.DestroyChilds(hairList);
            foreach (var hair in hairs)
            {
                var t = ResourceMgr.Instantiate("Prefabs/UI/Login/HairStyle");
                Utils.SetParent(hairList, t.transform);
                Utils.FindComponent<Image>(t.transform, "lock").sprite =
                    ResourceMgr.LoadSprite("Login/RoleCreate/Icon/" + hair.icon);
                var tab = t.GetComponent<Toggle>();
                tab.group = hairList.GetComponent<ToggleGroup>();
                tab.onValueChanged.AddListener(isOn =>
                {
                    if (isOn)
                    {
                        OnHairChange(hair);
                    }
                });
                // Callers reset _curHair to null first, so the first hair in the list becomes
                // current and its tab is switched on. Setting _curHair before isOn makes this
                // check false for every later entry.
                if (_curHair == null)
                {
                    _curHair = hair;
                    tab.isOn = true;
                }
            }
        }

        /// <summary>
        /// With no preview model present, only the chosen hair is remembered for the create
        /// request.
        /// </summary>
        private void OnHairChange(Proto.FM.HairData hair)
        {
            _curHair = hair;
            if (null != _mainRole)
            {
                _mainRole.ChangeHair(_curHair.id);
            }
        }

        private void SetClassesInfo(Proto.FM.ClassesData classes)
        {
            // Career and gender are also written to the Player singleton when a career is chosen.
            Player.Instance._playerSelectJobType= (RoleClassesType) classes.id;
            _curClasses = classes;
            _curHair = null;
            Player.Instance._playerSelectgender = _curSex;
            // The title uses the career name key with "_create" appended, so a name key "k" reads
            // "k_create".
            _classesTitle.text = DataMgr.Wrapper.Language.GetStr(classes.name + "_create");
            _classesDesc.text = DataMgr.Wrapper.Language.GetStr(classes.desc);
            InitHairStyle();
            ShowRoleModel();
        }

        private void Back()
        {
            PopLayout();
            if (isSelectRoleOn)
            {
                var selectRoleWidgetAni = RoleSelectWidget.Create();
                selectRoleWidgetAni.PushLayoutEX(false);
            }
            else
            {
                Lannono.Logic.Login.Login.Instance.LogoutReq();
            }
        }

        /// <summary>
        /// Validates the name before sending: an empty name dispatches ErrorTips with the prompt
        /// key, and a name that HaveSensitiveWords rejects also stops here.
        /// </summary>
        private void CreateRole()
        {
            if (_roleName.text == string.Empty)
            {
                EvtDispatcher.Dispatch((int)EvtType.ErrorTips, "ui_login_inputname");
                return;
            }

            if (Utils.HaveSensitiveWords(_roleName, false))
            {
                return;
            }
            Player.Instance.RoleCreateReq(_curClasses.id, _curSex, _curHair.id, _roleName.text);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Unregistering keeps the dispatcher from calling back into a destroyed widget.
            EvtDispatcher.Remove((int)EvtType.RoleCreateSuccess, RoleCreateSuccess);
            ClearModel();
        }

        #region 角色模型

        /// <summary>
        /// Rebuilds the preview from scratch. It closes the old model, creates a new "MainRole"
        /// root at the scene object "roleModelPoint", and scales that root by create_scale from the
        /// data keyed by career id and gender. Rotation is switched off until the new model reaches
        /// its show animation.
        /// </summary>
        private void ShowRoleModel()
        {
            ClearModel();
            var modelParent = GameObject.Find("roleModelPoint").transform;
            var modelRoot = new GameObject("MainRole").transform;
            _rmri.Init(modelRoot.gameObject);
            modelRoot.position = modelParent.position;
            _mainRole = new RoleModel();
            _mainRole.SetGameObject(modelRoot.gameObject);
            var miscRoleModel = DataMgr.Wrapper.MiscRoleModelHash.GetData(_curClasses.id, _curSex);
            modelRoot.localScale = Vector3.one * miscRoleModel.create_scale;
            _rmri.RotateSwitch(false);
            _mainRole.Init(miscRoleModel,_rmri);
            _mainRole.SetLogicEntity(null);
            // The equipment effect from the previous model is destroyed before the new one is
            // created and parented under the new model.
            if (_effect != null)
            {
                Destroy(_effect);
                _effect = null;
            }
            if (miscRoleModel != null)
            {
                _effect = ResourceMgr.CreateObj<GameObject>("Prefabs/Character/Role/Effect/" + miscRoleModel.effect);
                if (_effect != null)
                {
                    Utils.SetParent(_mainRole.transform, _effect.transform);
                }
            }

            Lannono.UI.Login.Login.SetMainCamera();
        }

        private void ClearModel()
        {
            if (_mainRole != null)
            {
                _mainRole.Close();
            }
            _mainRole = null;
        }

        #endregion

        /// <summary>
        /// Event RoleCreateSuccess closes this screen after the server confirms creation.
        /// </summary>
        void RoleCreateSuccess(object obj)
        {
            PopLayoutMyself();
        }
    }
}
