/*
 * Drives one team slot. The slot either shows a member card (rendered model, gender shadow, online
 * state, name, level and fight value) or an invite button. Creat binds a new instance to an
 * existing GameObject, and Awake caches the children and wires the invite button and the menu
 * toggle. Init(roleID) shows the card and hides the invite button; Close reverses that and clears
 * the model renderer. The ModelToRawImage follows the slot's enable, disable and destroy. ID
 * should be set before Init because it offsets where the model is rendered.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Logic.Social;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utils = Lannono.UI.Base.Utils;

namespace Lannono.UI.Social.Team
{
    public class TeamRole : HotFixBase
    {
        private Transform _roleInfo;
        private Transform _model;
        private Button _invite;
        private ModelToRawImage _mtri;
        private Role _teamRole;
        private SocialInfo _socialInfo;
        private Transform _playerLeave;
        private Image _shadow;
        private GameObject _offline;

        /// <summary>
        /// ID multiplies ModelToRawImage.DefaultPos when the model is rendered. Example: ID 2
        /// renders at twice DefaultPos, keeping each slot's model apart.
        /// </summary>
        public int ID { get; set; }

        public override void Awake()
        {
            _mtri = new ModelToRawImage();

            _roleInfo = transform.Find("roleInfo");
            _model = _roleInfo.Find("model");
            _invite = Utils.FindComponent<Button>(transform, "invite");
            _playerLeave = _roleInfo.Find("leave");
            _shadow = Utils.FindComponent<Image>(_playerLeave, "shadow");
            _offline = _roleInfo.Find("offline").gameObject;

            // Only the captain can open the invite widget; for other members the button does
            // nothing.
            _invite.onClick.AddListener(delegate ()
            {
                if (Helper.MainRole.Team.SelfCaptain())
                    Widget<InviteWidget>.Create().SinkWidget();
            });


            // The menu targets _socialInfo.id, which is only set by Init, so the toggle relies on
            // Init having run for this slot.
            Utils.FindComponent<Toggle>(_roleInfo, "menu").onValueChanged.AddListener(delegate (bool isOn)
            {
                if (isOn)
                {
                    MenuListWidget<TeamMenuListWidget>.CreateMenuList<TeamMenuListWidget>().SetMenu(_socialInfo.id);
                }
            });
        }

        /// <summary>
        /// The instance is constructed directly and attached to go through InitGameObject rather
        /// than being added as a component.
        /// </summary>
        public static TeamRole Creat(GameObject go)
        {
            var obj = new TeamRole();
            obj.InitGameObject(go);
            return (obj);
        }

        public void Init(ulong roleID)
        {
            _roleInfo.gameObject.SetActive(true);
            _invite.gameObject.SetActive(false);

            _teamRole = null;
            _teamRole = RoleHash.Roles.Get(roleID);
            _socialInfo = SocialInfoHash.Get(roleID);

            // A model is built only when the role is loaded with RoleInfo and no model exists yet.
            // Calling Init again keeps the current model until Close clears it.
            if (_teamRole != null &&
                _teamRole.RoleInfo != null &&
                _mtri.GetModelTF() == null)
            {
                ShowModel(roleID);
            }
            // Gender 1 selects the team-nan shadow; any other value selects team-nv.
            if (_socialInfo.gender == 1) _shadow.sprite = ResourceMgr.LoadSprite("Social/Team/team-nan");
            else _shadow.sprite = ResourceMgr.LoadSprite("Social/Team/team-nv");
            IsOnline();
            // The player's own card reads the live RoleInfo and RoleAttr of the main role instead
            // of the social cache.
            if (roleID == Helper.MainRole.Id)
            {
                SetMyShow();
                return;
            }

            SetRoleInfoShow();
        }

        private void ShowModel(ulong roleID)
        {
            _mtri.Init(roleID, _model.gameObject, ModelToRawImage.DefaultPos * ID, 2.5f, false, false);

            MiscRoleModelData data = MiscRoleModelHash.GetData(_socialInfo.career, _socialInfo.gender);

            // The model's uniform scale comes from the MiscRoleModel table row keyed by the
            // member's career and gender.
            _mtri.GetModelTF().localScale = Vector3.one * data.team_scale;
        }

        private void SetRoleInfoShow()
        {
            Utils.FindComponent<Text>(_roleInfo, "info/name").text = _socialInfo.name;
            Utils.FindComponent<Text>(_roleInfo, "info/lv").text = _socialInfo.level.ToString();
            Utils.FindComponent<Text>(_roleInfo, "fightValue").text = _socialInfo.fight_value.ToString();
            ClassesData _data = DataMgr.Wrapper.Career.GetUnit(_socialInfo.career);
            // The class icon path is built from the career's class_icon plus the "_03" suffix.
            Utils.FindComponent<Image>(_roleInfo, "info/lv/icon").sprite = ResourceMgr.LoadSprite("Login/RoleCreate/Icon/" + _data.class_icon + "_03");
        }

        private void SetMyShow()
        {
            RoleInfo roleInfo = Helper.MainRole.RoleInfo;
            Utils.FindComponent<Text>(_roleInfo, "info/name").text = roleInfo.name;
            Utils.FindComponent<Text>(_roleInfo, "info/lv").text = roleInfo.level.ToString();
            Utils.FindComponent<Text>(_roleInfo, "fightValue").text = Helper.MainRole.RoleAttr.fight_power.ToString();
            ClassesData _data = DataMgr.Wrapper.Career.GetUnit(roleInfo.classes);
            Utils.FindComponent<Image>(_roleInfo, "info/lv/icon").sprite = ResourceMgr.LoadSprite("Login/RoleCreate/Icon/" + _data.class_icon + "_03");
        }

        /// <summary>
        /// The offline marker follows only the online flag. The model is hidden with a zero uvRect,
        /// and the leave overlay is shown, when the member is offline or the role is not loaded
        /// with RoleInfo. Otherwise the full 0..1 rect displays the whole rendered texture.
        /// </summary>
        private void IsOnline()
        {
            bool isOffline = false;
            _offline.SetActive(!_socialInfo.online);
            RawImage _rawImage = _model.GetComponent<RawImage>();
            if (!_socialInfo.online ||
                _teamRole == null ||
                _teamRole != null && _teamRole.RoleInfo == null)
            {
                _rawImage.uvRect = new Rect(0, 0, 0, 0);
                isOffline = true;
            }
            else
            {
                _rawImage.uvRect = new Rect(0, 0, 1, 1);

            }
            _playerLeave.gameObject.SetActive(isOffline);
        }

        /// <summary>
        /// Returns the slot to its invite state and releases the rendered model, so a later Init
        /// builds a fresh one.
        /// </summary>
        public void Close()
        {
            _mtri.Clear();
            _roleInfo.gameObject.SetActive(false);
            _invite.gameObject.SetActive(true);
        }

        /// <summary>
        /// Forwards enable and disable to the model renderer so the rendering follows the slot's
        /// visibility.
        /// </summary>
        public override void OnEnable()
        {
            _mtri.OnEnable();
        }

        public override void OnDisable()
        {
            _mtri.OnDisable();
        }

        public override void OnDestroy()
        {
            _mtri.Clear();
        }
    }
}
