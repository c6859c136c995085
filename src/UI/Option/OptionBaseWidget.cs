/*
 * Builds the basic settings tab. Awake looks up each control by its path under the widget, wires
 * the sliders, toggles and buttons to handlers, fills the account panel, and last calls SetStatu
 * to load the saved options into the controls. Each handler writes its control's value into
 * Helper.MainRole.Option under a fixed key, and SetStatu reads the same key back, so the key
 * strings in a handler and in SetStatu must match. Toggles with a visible background also go
 * through ToggleSwitch, and the helmet toggle also swaps parts on the main role's model in the
 * fight scene.
 */
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Voice;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Proto.CS;
using Lannono.Logic.Login;
using Lannono.DataMgr;
using Lannono.Base;
using Lannono.View.Fight;
using Lannono.Logic;
using Lannono.Proto.FM;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Option
{
    using Scene = Lannono.View.Fight.Scene;
    class OptionBaseWidget : UI.Base.Widget<OptionBaseWidget>
    {
        //UI
        private Toggle _togVoice;        
        private Toggle _togmusic;
        private Toggle _togAttack;
        private Toggle _togWalk;
        private Toggle _togName;
        private Toggle _togHelmet;
        private Toggle _togNumber;
        private Toggle _togChinese;
        private Toggle _togEnglish;
        /// <summary>
        /// Auto-play toggles; they save their value directly and get no ToggleSwitch restyling.
        /// </summary>
        private Toggle _playVoice;
        private Toggle _playMusic;
        private Button _btnReport;
        private Button _btnStuck;
        private Button _btnLogin;
        private Button _btnCharector;
        private Button _btnServece;
        private Slider _voiceVol;
        private Slider _musicVol;
        private  Text _ID;
        private Text _number;
        private Text _server;

        private Image _icon;
        private Image _headPic;
        private Vector3 _modelPos;

        public override void Awake()
        {
            // Each lookup uses a fixed path in the prefab hierarchy, so these strings must change
            // with any renamed or moved node in the prefab.
            _voiceVol = Utils.FindComponent<Slider>(transform, "bg/Text_voiceVol/Slider");
            _musicVol = Utils.FindComponent<Slider>(transform, "bg/Text_musicVol/Slider");

            _togVoice = Utils.FindComponent<Toggle>(transform, "bg/Text_sound/Toggle");
            _togmusic = Utils.FindComponent<Toggle>(transform, "bg/Text_music/Toggle");

            _togAttack = Utils.FindComponent<Toggle>(transform, "bg/Text_help/manager/Text_attack/Toggle");
            _togWalk = Utils.FindComponent<Toggle>(transform, "bg/Text_help/manager/Text_walk/Toggle");
            _togName = Utils.FindComponent<Toggle>(transform, "bg/Text_help/manager/Text_name/Toggle");
            _togHelmet = Utils.FindComponent<Toggle>(transform, "bg/Text_help/manager/Text_helmet/Toggle");
            _togNumber = Utils.FindComponent<Toggle>(transform, "bg/Text_help/manager/Text_number/Toggle");

            _playVoice = Utils.FindComponent<Toggle>(transform, "bg/Text_playvoice/Text_talk/Toggle");
            _playMusic = Utils.FindComponent<Toggle>(transform, "bg/Text_playvoice/Text_music/Toggle");

            _togChinese = Utils.FindComponent<Toggle>(transform, "bg/Text_language/Text_chinese/Toggle");
            _togEnglish = Utils.FindComponent<Toggle>(transform, "bg/Text_language/Text_english/Toggle");

            _btnReport = Utils.FindComponent<Button>(transform, "bg/bg_bottom/Button_report");
            _btnStuck = Utils.FindComponent<Button>(transform, "bg/bg_bottom/Button_stuck");
            _btnLogin = Utils.FindComponent<Button>(transform, "bg/bg_bottom/Button_login");
            _btnCharector = Utils.FindComponent<Button>(transform, "bg/bg_bottom/Button_charactor");
            _btnCharector.gameObject.SetActive(false);
            _btnServece = Utils.FindComponent<Button>(transform, "bg/bg_bottom/Button_servece");

            _ID = Utils.FindComponent<Text>(transform, "bg/bg_bottom/Text_id/Text_value");
            _number = Utils.FindComponent<Text>(transform, "bg/bg_bottom/Text_number/Text_value");
            _server = Utils.FindComponent<Text>(transform, "bg/bg_bottom/Text_server/Text_value");

            _icon = Utils.FindComponent<Image>(transform, "bg/bg_bottom/bg_icon");
            _headPic = Utils.FindComponent<Image>(transform, "bg/bg_bottom/icon_mask/icon");
            //model pos
            _modelPos = ModelToRawImage.DefaultPos + Vector3.one * 10.0f * 101;
            //set listeners
            _voiceVol.onValueChanged.AddListener(OnVoiceVolumeChanged);
            _musicVol.onValueChanged.AddListener(OnMusicVolumeChanged);
            // The toggle is passed along with its value so the shared handlers can restyle that
            // same toggle through ToggleSwitch; the auto-play and language toggles below bind
            // their handlers directly.
            _togVoice.onValueChanged.AddListener((isOn) => OnVoiceClicked(_togVoice, isOn));
            _togmusic.onValueChanged.AddListener((isOn) => OnMusicClicked(_togmusic, isOn));
            _togAttack.onValueChanged.AddListener((isOn) => OnAttackClicked(_togAttack, isOn));
            _togWalk.onValueChanged.AddListener((isOn) => OnWalkClicked(_togWalk, isOn));
            _togName.onValueChanged.AddListener((isOn) => OnNameClicked(_togName, isOn));
            _togHelmet.onValueChanged.AddListener((isOn) => OnHelmetClicked(_togHelmet, isOn));
            _togNumber.onValueChanged.AddListener((isOn) => OnNumberClicked(_togNumber, isOn));
            _playVoice.onValueChanged.AddListener(OnPlayVoiceClicked);
            _playMusic.onValueChanged.AddListener(OnPlayMusicClicked);
            _togChinese.onValueChanged.AddListener(OnChineseClicked);
            _togEnglish.onValueChanged.AddListener(OnEnglishClicked);

            _btnReport.onClick.AddListener(OnReportClicked);
            _btnStuck.onClick.AddListener(OnStuckClicked);
            _btnLogin.onClick.AddListener(OnLoginClicked);
            _btnCharector.onClick.AddListener(OnCharactorClicked);
            _btnServece.onClick.AddListener(OnServeceClicked);


            // Account panel: the role ID, the string saved under the PlayerPrefs key "Account"
            // (Unity returns an empty string when none is saved), and the server name from the
            // login directory.
            _ID.text = Helper.MainRole.Id.ToString();
            _number.text = PlayerPrefs.GetString("Account").ToString();
            _server.text = Singleton<Logic.Login.Dir>.Instance.ServerName();

            // The head sprite path joins the enum names of race and gender, giving
            // "Scene/Head/<race>_<gender>"; when no class data is found the sprite is left as the
            // prefab has it.
            ClassesData classData = Wrapper.Career.GetUnit(MainRole.RoleInfo.classes, false);
            if(classData != null)
            {
                _headPic.sprite = ResourceMgr.LoadSprite("Scene/Head/" + (RoleRace)classData.race + "_" + (RoleGender)MainRole.RoleInfo.gender);
            }
            // This runs after every listener is attached, so each value SetStatu changes fires its
            // handler, which saves the same value back and restyles the toggle; a value that
            // already matches the control's current state fires nothing.
            SetStatu();
        }

        void OnVoiceVolumeChanged(float val)
        {
            // Saved under "VoiceVolume", the key SetStatu reads back.
            Helper.MainRole.Option.SetFloat("VoiceVolume", val);
        }

        void OnMusicVolumeChanged(float val)
        {
            Helper.MainRole.Option.SetFloat("MusicVolume", val);
            // Unlike voice volume, music volume also calls VoiceEventHandler.SetMusic, after the
            // value is saved.
            VoiceEventHandler.SetMusic();
        }

        private void OnVoiceClicked(Toggle tog, bool isOn)
        {
            ToggleSwitch(tog, isOn);
            Helper.MainRole.Option.SetToggleOption("Voice", isOn);
        }

        private void OnMusicClicked(Toggle tog, bool isOn)
        {
            ToggleSwitch(tog, isOn);
            Helper.MainRole.Option.SetToggleOption("Music", isOn);
            VoiceEventHandler.SetMusic();
        }

        private void OnAttackClicked(Toggle tog, bool isOn)
        {
            ToggleSwitch(tog, isOn);
            Helper.MainRole.Option.SetToggleOption("SecondaryAttack", isOn);
        }

        private void OnWalkClicked(Toggle tog, bool isOn)
        {
            ToggleSwitch(tog, isOn);
            Helper.MainRole.Option.SetToggleOption("HitToWalk", isOn);
        }

        private void OnNameClicked(Toggle tog, bool isOn)
        {
            ToggleSwitch(tog, isOn);
            Helper.MainRole.Option.SetToggleOption("ShowName", isOn);
        }

        private void OnNumberClicked(Toggle tog, bool isOn)
        {
            ToggleSwitch(tog, isOn);
            Helper.MainRole.Option.SetToggleOption("ShowNumber", isOn);
        }

        private void OnHelmetClicked(Toggle tog, bool isOn)
        {
            ToggleSwitch(tog, isOn);
            // A worn id of 0 means no helmet is equipped; then only the option is saved and the
            // model is left alone.
            ulong id = Helper.MainRole.EquipBar.GetWearedIDByPos((int)EquipPos.Helmet);
            if (id != 0)
            {
                EquipData data = MainRole.Equips.Get(id, true).GetEquipData();
                if (isOn)
                {
                    // Showing the helmet attaches a model built from the equip data and the role's
                    // gender, then clears the hair mount so hair and helmet are never attached
                    // together.
                    SingletonBehaviour<Scene>.Instance.MainRole.AttachPart(UnitMount.Helmet, View.Base.Utils.GenEquipModel(data, Helper.MainRole.RoleInfo.gender).transform);
                    SingletonBehaviour<Scene>.Instance.MainRole.AttachPart(UnitMount.Hair, null);
                }
                else
                {
                    SingletonBehaviour<Scene>.Instance.MainRole.AttachPart(UnitMount.Helmet, null);
                    // Hiding the helmet clears its mount and instantiates the role's hair prefab
                    // from the hair table's model name to put back on the hair mount.
                    HairData hair = Wrapper.HairHash.GetUnit(MainRole.RoleInfo.hair, true);
                    Transform transHair = ResourceMgr.Instantiate("Prefabs/Character/Equip/Hair/" + hair.model).transform;
                    SingletonBehaviour<Scene>.Instance.MainRole.AttachPart(UnitMount.Hair, transHair);
                }
            }
            // Saved whether or not a helmet is worn, so the choice applies to the saved option
            // either way.
            Helper.MainRole.Option.SetToggleOption("ShowHelmet", isOn);
        }
        private void OnPlayVoiceClicked(bool isOn)
        {
            Helper.MainRole.Option.SetToggleOption("AutoPlayVoice", isOn);
        }

        private void OnPlayMusicClicked(bool isOn)
        {
            Helper.MainRole.Option.SetToggleOption("AutoPlayMusic", isOn);
        }

        /// <summary>
        /// Language is saved as one bool: false means Chinese, true means English. Each handler
        /// saves its language only when its toggle is turned on; unticking saves nothing.
        /// </summary>
        private void OnChineseClicked(bool isOn)
        {
            if (isOn)
                Helper.MainRole.Option.SetToggleOption("Language", false);
        }

        private void OnEnglishClicked(bool isOn)
        {
            if (isOn)
                Helper.MainRole.Option.SetToggleOption("Language", true);
        }

        private void OnReportClicked()
        {

        }

        private void OnStuckClicked()
        {

        }

        private void OnLoginClicked()
        {
            // Logs out by closing the joystick, sending the logout request, raising the relogin
            // event, then asking for a scene transition to "Login", in that order.
            UIRoot.CloseJoystick(true);
            Singleton<Logic.Login.Login>.Instance.LogoutReq();
            EvtDispatcher.Dispatch((int)EvtType.LoginReLogin, null);
            EvtDispatcher.Dispatch((int)EvtType.SceneTransition, "Login");
        }

        private void OnCharactorClicked()
        {

        }

        private void OnServeceClicked()
        {

        }

        private void SetStatu()
        {
            // Pushes each saved value into its control; the keys here must match those used by the
            // handlers above.
            _voiceVol.value = Helper.MainRole.Option.GetFloat("VoiceVolume");
            _musicVol.value = Helper.MainRole.Option.GetFloat("MusicVolume");

            _togVoice.isOn = Helper.MainRole.Option.LoadOption("Voice");
            _togmusic.isOn = Helper.MainRole.Option.LoadOption("Music");

            _togAttack.isOn = Helper.MainRole.Option.LoadOption("SecondaryAttack");
            _togWalk.isOn = Helper.MainRole.Option.LoadOption("HitToWalk");
            _togName.isOn = Helper.MainRole.Option.LoadOption("ShowName");
            _togHelmet.isOn = Helper.MainRole.Option.LoadOption("ShowHelmet");
            _togNumber.isOn = Helper.MainRole.Option.LoadOption("ShowNumber");

            _playVoice.isOn = Helper.MainRole.Option.LoadOption("AutoPlayVoice");
            _playMusic.isOn = Helper.MainRole.Option.LoadOption("AutoPlayMusic");

            // Both language toggles come from the single "Language" bool, so exactly one of them
            // is set on: false ticks Chinese, true ticks English.
            _togChinese.isOn = !Helper.MainRole.Option.LoadOption("Language");
            _togEnglish.isOn = Helper.MainRole.Option.LoadOption("Language");
        }

        //Toggle切换显示
        private void ToggleSwitch(Toggle tog, bool show)
        {
            // The background is fully transparent when the toggle is on and opaque when off; for
            // example show = true gives Color(1, 1, 1, 0).
            Image imgBg = Utils.FindComponent<Image>(tog.transform, "Background");
            imgBg.color = new Color(1, 1, 1, (show ? 0 : 1));
        }
    }
}
