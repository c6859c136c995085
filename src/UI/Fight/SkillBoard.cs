/*
 * Builds and drives the fight skill board. It holds combo buttons for AttackA to AttackC, paged
 * buttons for SkillA to SkillE, and fixed buttons from SkillF up to Max, plus HP and MP potion
 * buttons, page and target switching, and a collapsible panel. OnChangeSkillSlot creates each
 * button controller once in _skillBtns and runs Init on it on every call; it runs at Start, on
 * slot and page changes and from RefreshSkillBoard. Button releases and InputManager key-ups both
 * cast through UseSkill, and each skill-use event makes every button refresh its cooldown.
 */
using Lannono.DataMgr;
using System.Collections.Generic;
using Lannono.Base;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Lannono.Logic.Fight;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using Lannono.Proto.FM;
using Lannono.Logic.Culture;
using DG.Tweening;
using AudioManager = Lannono.Base.AudioManager;

namespace Lannono.UI.Fight
{
    using Scene = Lannono.Logic.Fight.Scene;
    public class SkillBoard : Widget<SkillBoard>
    {
        /// <summary>
        /// Keyed by input key; entries are reused, so a page change only re-Inits them with new
        /// slot positions.
        /// </summary>
        private Dictionary<InputManager.InputKeyType, SkillBoarBtn> _skillBtns = new Dictionary<InputManager.InputKeyType, SkillBoarBtn>();
        private Button _mSwitch;
        private Button _btnDown;
        private Button _btnUp;

        private Button _useHpPotion;
        private Image _hpPotionImage;
        private Text _hpPotionCount;
        private Button _useMpPotion;
        private Image _mpPotionImage;
        private Text _mpPotionCount;
        private Button _stretch; //伸缩技能栏
        private Button _packUp;  //收起技能栏
        private Transform _show; //技能栏节点

        /// <summary>
        /// Data ids of the potions shown; SetPotionPic compares against them to skip icon reloads,
        /// and the click handlers pass them to UsePotion.
        /// </summary>
        private int _nHPDataID;
        private int _nMPDataID;
        private int _nHPNum;
        private int _nMPNum;

        private const int SkillNumPerPage = 5;

        private bool _inited;
        private float _publicCD = 1;
        private Timer _publicCDTimer;
        private Image _imgPageIdx;

        /// <summary>
        /// One-based page number, kept in 1..SkillPageNum by the PageIndex setter.
        /// </summary>
        private int _pageIndex = 1;
        private readonly float _duration = 0.5f;
        private const int SkillPageNum = 2;
        public int PageIndex
        {
            get { return _pageIndex; }
            // Clamps rather than wraps, so 0 becomes 1 and 3 becomes 2. Every set, even to the
            // same page, rebuilds the buttons and loads the indicator sprite with the page number
            // appended. _imgPageIdx must already be found in Awake.
            set
            {
                _pageIndex = value;
                if (_pageIndex < 1) { _pageIndex = 1; }
                else if (_pageIndex > SkillPageNum) { _pageIndex = SkillPageNum; }
                OnChangeSkillSlot(null);
                _imgPageIdx.sprite = ResourceMgr.LoadSprite(string.Concat("Culture/Skill/UIMain_icon_skillboard_page", _pageIndex));
            }
        }
        public override void Awake()
        {
            _mSwitch = Utils.FindComponent<Button>(transform, "bg_switch/btn_switch");
            _btnDown = Utils.FindComponent<Button>(transform, "btn_down");
            _btnUp = Utils.FindComponent<Button>(transform, "btn_up");
            _useHpPotion = Utils.FindComponent<Button>(transform, "Potion/btn_HP/icon");
            _hpPotionImage = _useHpPotion.GetComponent<Image>();
            _hpPotionCount = Utils.FindComponent<Text>(_useHpPotion.transform.parent, "Text_value");
            _useMpPotion = Utils.FindComponent<Button>(transform, "Potion/btn_MP/icon");
            _mpPotionCount = Utils.FindComponent<Text>(_useMpPotion.transform.parent, "Text_value");
            _mpPotionImage = _useMpPotion.GetComponent<Image>();
            _stretch = Utils.FindComponent<Button>(transform, "btn_Stretch");
            _packUp = Utils.FindComponent<Button>(transform, "show/btn_PackUp");
            _show = transform.Find("show");
            _imgPageIdx = Utils.FindComponent<Image>(transform, "imgPageIdx");

            _publicCDTimer = Helper.TimerHeap.CreateTimer(0, (obj) => { _publicCD = 0; });
            // The jump button raises the main role's death event, then sends the battle restart
            // message.
            Utils.FindComponent<Button>(transform, "btn_jump/jump").onClick.AddListener(() => {
                EvtDispatcher.Dispatch((int)Proto.EventId.EVENT_BATTLE_PLAYER_DIES, null, MainRole.Id);
                Channel.Send(MessageCode.MSG_CS_BATTLE_RESTART);
            });
        }

        public override void Start()
        {
            base.Start();
            // Listeners and subscriptions start here. Each event subscription and the
            // InputButtonUp handler are removed in OnDestroy. _inited is set last so that OnEnable
            // does nothing before the buttons exist.
            _mSwitch.onClick.AddListener(SwitchTarget);
            _btnDown.onClick.AddListener(OnDownClicked);
            _btnUp.onClick.AddListener(OnUpClicked);
            _useHpPotion.onClick.AddListener(() => UsePotion(_nHPDataID));
            _useMpPotion.onClick.AddListener(() => UsePotion(_nMPDataID));
            _stretch.onClick.AddListener(Stretch);
            _packUp.onClick.AddListener(PackUp);
            // The board starts expanded, so the expand button is hidden.
            _stretch.gameObject.SetActive(false);
            EvtDispatcher.Register((int)Proto.EventId.EVENT_ON_CHANGE_SKILL_PAGE, OnChangeSkillPage);
            EvtDispatcher.Register((int)Proto.EventId.EVENT_ON_CHANGE_SKILL_SLOT, OnChangeSkillSlot);
            EvtDispatcher.Register((int)Proto.EventId.EVENT_ITEM_SKILL_BAR_UPDATE, SetPotionPic);
            EvtDispatcher.Register(EventID.Item.ITEM_DELETE, SetPotionPic);
            EvtDispatcher.Register((int)Proto.EventId.EVENT_AFTER_USE_SKILL, OnUseSkill,Helper.MainRole.Id);
            // A key's release casts as the button's release does.
            Singleton<InputManager>.Instance.InputButtonUp += OnInputButtonUp;

            OnChangeSkillSlot(null);
            _inited = true;
        }

        void Stretch() {
            _stretch.gameObject.SetActive(false);
            _show.gameObject.SetActive(true);
            _packUp.gameObject.SetActive(true);
            (_show as RectTransform).DOAnchorPosX(0,_duration);
            
        }

        void PackUp() {
            (_show as RectTransform).DOAnchorPosX(300,_duration).OnComplete(PackUpFinish);
        }

        void PackUpFinish() {
            _show.gameObject.SetActive(false);
            _packUp.gameObject.SetActive(false);
            _stretch.gameObject.SetActive(true);
        }

        public override void OnEnable()
        {
            if (_inited)
                OnRefresh();
        }

        private void OnChangeSkillPage(object param)
        {
            PageIndex = (int)param;
        }

        /// <summary>
        /// 通过技能栏位转换成实际槽位的信息
        /// </summary>
        private int GetRealPos(int nPos)
        {
            // Adds the page offset, e.g. nPos 3 on page 2 gives 3 + (2 - 1) * 5 = 8.
            return (nPos) + (PageIndex - 1) * SkillNumPerPage;
        }

        /// <summary>
        /// 检查等级是否够开启
        /// </summary>
        bool IsOpenPos(int nPos)
        {
            // Reads the misc entry whose key is "advSkill", the position and "UnlockLevel";
            // without such an entry the position counts as open.
            MiscData nInfo = DataMgr.Wrapper.MiscHash.GetUnit("advSkill" + nPos + "UnlockLevel", false);
            if (nInfo == null)
            {
                return true;
            }
            return (Helper.MainRole.RoleInfo.level >= nInfo.value);
        }

        private void OnChangeSkillSlot(object obj)
        {
            SetPotionPic(null);
            for (InputManager.InputKeyType key = InputManager.InputKeyType.AttackA; key <= InputManager.InputKeyType.AttackC; key++)
            {
                // All combo buttons get the NOMAL position, but ComboSkillBtn looks its skill up
                // by key and ignores it.
                InitSkillBoarBtn<ComboSkillBtn>((int)key, (int) ComboSkillSlotPos.COMBO_SKILL_SLOT_NOMAL, key);
            }
            for (InputManager.InputKeyType key = InputManager.InputKeyType.SkillA; key <= InputManager.InputKeyType.SkillE; key++)
            {
                // Key value minus 2 gives the position on the page, and GetRealPos adds the page
                // offset.
                int i = (int)key - 2;
                int pos = GetRealPos(i);
                InitSkillBoarBtn<SkillBoarBtn>((int)key, pos, key);
            }
            for (InputManager.InputKeyType key = InputManager.InputKeyType.SkillF; key < InputManager.InputKeyType.Max; key++)
            {
                // Fixed buttons use the key value as both the object index and the slot, live
                // under "show/", and ignore the page.
                InitSkillFixedBtn((int) key, (int) key, key);
            }
        }

        void InitSkillFixedBtn(int i, int pos, InputManager.InputKeyType keyType)
        {
            // Transform.Find returns null for a missing child, so a missing button object makes
            // this line throw.
            var btnParent = transform.Find("show/btn_skill_bg_" + (i)).gameObject;
            if (!_skillBtns.ContainsKey(keyType))
            {
                var ctrl = new SkillBoarBtn();
                ctrl.SetGameObject(btnParent);
                _skillBtns.Add(keyType, ctrl);
            }
            _skillBtns[keyType].Init(keyType, pos, UseSkill);
        }

        /// <summary>
        /// T picks ComboSkillBtn or the base button. The type is fixed when a key's controller is
        /// first created, and later calls only re-Init it.
        /// </summary>
        void InitSkillBoarBtn<T>(int i, int pos, InputManager.InputKeyType keyType) where T : SkillBoarBtn, new()
        {
            var btnParent = transform.Find("btn_skill_bg_" + i).gameObject;
            if (!_skillBtns.ContainsKey(keyType))
            {
                var ctrl = new T();
                ctrl.SetGameObject(btnParent);
                _skillBtns.Add(keyType, ctrl);
            }
            _skillBtns[keyType].Init(keyType, pos, UseSkill);
        }


        private void SetPotionPic(object obj)
        {
            // Potion bar slots 1 and 2 hold the HP and MP potion data ids. Counts are rewritten on
            // every call, but an icon reloads only when its id changes or the slot is empty. An
            // empty slot (0) shows the empty icon and blanks the count just written.
            int hp = Helper.MainRole.ItemSkillBar.GetSkillIDByPos(1);
            _nHPNum = hp.GetItemCountByDataId();
            _hpPotionCount.text = _nHPNum.ToString();
            if (_nHPDataID != hp || hp == 0)
            {
                if (hp != 0)
                {
                    _hpPotionImage.sprite = hp.GetItemIconByDataId();
                }
                else
                {
                    _hpPotionImage.sprite = ResourceMgr.LoadSprite(string.Concat("Culture/Skill/UIMain_icon_skill_empty"));
                    _hpPotionCount.text = string.Empty;
                }

                _nHPDataID = hp;
            }

            int mp = Helper.MainRole.ItemSkillBar.GetSkillIDByPos(2);
            _nMPNum = mp.GetItemCountByDataId();
            _mpPotionCount.text = _nMPNum.ToString();
            if (_nMPDataID != mp || mp == 0)
            {
                if (mp != 0)
                {
                    _mpPotionImage.sprite = mp.GetItemIconByDataId();
                }
                else
                {
                    _mpPotionImage.sprite = ResourceMgr.LoadSprite(string.Concat("Culture/Skill/UIMain_icon_skill_empty"));
                    _mpPotionCount.text = string.Empty;
                }

                _nMPDataID = mp;
            }
        }

        private void SwitchTarget()    //切换角色
        {
            if (Scene.Instance.MainRole != null)
            {
                Scene.Instance.MainRole.AutoSelectTarget(Scene.Instance.SelectedTarget);
            }
        }

        private void OnChangeClicked()
        {
        }

        private void OnDownClicked()
        {
            // Wraps: page 1 goes to 2 and page 2 goes to 1.
            PageIndex = PageIndex - 1 < 1 ? 2 : PageIndex - 1;
        }

        private void OnUpClicked()
        {
            PageIndex = PageIndex + 1 > 2 ? 1 : PageIndex + 1;
        }

        private void UsePotion(int id)
        {
            // The data id is mapped to an item id for the use request, then the potion bar and
            // counts are read again.
            Helper.MainRole.Items.ItemUseReq(Helper.MainRole.Items.GetIDByDataId(id), 1);
            SetPotionPic(null);
        }

        public void RefreshSkillBoard()
        {
            OnChangeSkillSlot(null);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)Proto.EventId.EVENT_ON_CHANGE_SKILL_PAGE, OnChangeSkillPage);
            EvtDispatcher.Remove((int)Proto.EventId.EVENT_ON_CHANGE_SKILL_SLOT, OnChangeSkillSlot);
            EvtDispatcher.Remove((int)Proto.EventId.EVENT_ITEM_SKILL_BAR_UPDATE, SetPotionPic);
            EvtDispatcher.Remove(EventID.Item.ITEM_DELETE, SetPotionPic);
            EvtDispatcher.Remove((int)Proto.EventId.EVENT_AFTER_USE_SKILL, OnUseSkill,Helper.MainRole.Id);
            Singleton<InputManager>.Instance.InputButtonUp -= OnInputButtonUp;
        }

        private void OnInputButtonUp(int key)
        {
            // Key codes are cast straight to InputKeyType; keys without a button make UseSkill
            // return false.
            UseSkill((InputManager.InputKeyType)key, true);
        }

        public float GetCD(int skillID)
        {
            return SkillController.GetCD(skillID);
        }

        public bool UseSkill(InputManager.InputKeyType key, bool showError = false)
        {
            // Refuses keys with no button, empty buttons, and skills in the combo bar's BREAK
            // slot; only then does SkillController cast.
            if (!_skillBtns.ContainsKey(key))
                return false;
            if (_skillBtns[key].GetCurSkillID() == 0)
                return false;
            if (MainRole.ComboSkillBar.GetSkillSlotPos(_skillBtns[key].GetCurSkillID()) == (int)Proto.CS.ComboSkillSlotPos.COMBO_SKILL_SLOT_BREAK)
                return false;
            return SkillController.UseSkill(_skillBtns[key].GetCurSkillID(), showError);
        }

        void OnUseSkill(object obj)
        {
            foreach (KeyValuePair<InputManager.InputKeyType, SkillBoarBtn> kv in _skillBtns)
            {
                // RefreshCD skips locked or empty buttons, so only buttons that show a skill
                // update their cooldown.
                kv.Value.RefreshCD();
            }
        }
    }
}
