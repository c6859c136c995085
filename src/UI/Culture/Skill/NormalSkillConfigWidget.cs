/*
 * Shows the main role's normal skill bar and the AttackA combo skill, and lets the player put the
 * skill selected in the normal skill tree into a slot. Awake collects the icon, type image and
 * button of each child of bg/skills in child order, which makes index+1 the slot position.
 * SetSkillSlot copies the bar positions into _slots, refreshes the combo icon, then redraws every
 * slot. It runs on enable, after each swap and on the ChangeSkillSlot event. Clicking slot n calls
 * SwapSkill with the tree's selected id and n, which sends slot update requests through the role's
 * Skills.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic.Culture;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Skill
{
    public class NormalSkillConfigWidget : Widget<NormalSkillConfigWidget>
    {
        private List<Image> _imgSkills;
        private List<Image> _imgSkillTypes;
        private List<Button> _btnSkills;
        private Transform _skills;
        private Image _imgComboSkill;
        private Image _imgComboSkillType;
        private Button _info;
        /// <summary>
        /// Skill id for each 1-based slot position, refilled from the bar by SetSkillSlot.
        /// Positions not present read as 0.
        /// </summary>
        private Dictionary<int, int> _slots = new Dictionary<int, int>();
        private const string SkillIconPath = "Culture/Skill/Icon/";
        private const string SkillUIPath = "Culture/Skill/";
        private const string SkillIconEmpty = "UIMain_icon_skill_empty";
        public override void Awake()
        {
            _info = Utils.FindComponent<Button>(transform, "bg/btnInfo");
            _imgComboSkill = Utils.FindComponent<Image>(transform, "bg/iconCombo/mask/icon");
            _imgComboSkillType = Utils.FindComponent<Image>(transform, "bg/iconCombo/iconBg");
            _skills = transform.Find("bg/skills");
            _imgSkills = new List<Image>();
            _imgSkillTypes = new List<Image>();
            _btnSkills = new List<Button>();
            for (int i = 0; i < _skills.childCount; i++)
            {
                // Each slot child must hold its icon at child 0 then child 0, its type image at
                // child 1, and a Button on itself.
                _imgSkills.Add(_skills.GetChild(i).GetChild(0).GetChild(0).GetComponent<Image>());
                _imgSkillTypes.Add(_skills.GetChild(i).GetChild(1).GetComponent<Image>());
                _btnSkills.Add(_skills.GetChild(i).GetComponent<Button>());
            }
        }
        public override void Start()
        {
            base.Start();
            // Event ChangeSkillSlot rebuilds the slots. It is unregistered in OnDestroy so no handler
            // outlives the widget.
            EvtDispatcher.Register((int)Logic.EvtType.ChangeSkillSlot, OnChangeSkillSlot);
            _info.onClick.AddListener(OnClickInfo);
            for (int i = 0; i < _imgSkills.Count; i++)
            {
                // Copied into a local so each lambda keeps its own slot number instead of sharing
                // the loop variable, which would end at the slot count.
                int pos = i + 1;
                // The selected id is read when the click happens, not when the listener is added.
                Utils.GetGoButton(_imgSkills[i].gameObject).onClick.AddListener(() =>
                {
                    SwapSkill(GetSelectAdvID(), pos);
                });
            }
        }
        private void OnClickInfo()
        {
            NomalSkillTreeWidget wid = Widget<NomalSkillTreeWidget>.GetWidget();
            wid?.SetAdvOptChange(true, false);
        }
        private int GetSelectAdvID()
        {
            NomalSkillTreeWidget wid = Widget<NomalSkillTreeWidget>.GetWidget();
            // Returns 0 when GetWidget finds no tree widget.
            return wid != null ? wid.SelectID : 0;
        }
        private void OnChangeSkillSlot(object param)
        {
            SetSkillSlot();
        }
        private int GetLocalId(int nPos)
        {
            if (!_slots.ContainsKey(nPos))
            {
                return 0;
            }
            return _slots[nPos];
        }
        private void SetLocalId(int nPos)
        {
            _slots[nPos] = Helper.MainRole.NomalSkillBar.GetSkillIDByPos(nPos);
        }
        protected override void OnRefresh() { }
        /// <summary>
        /// Example: slot 2 holds A, slot 4 holds B, and B is selected. Clicking slot 2 gives
        /// nLocalId A and nCurPos 4, so A is requested into slot 4 and B into slot 2, which swaps
        /// them. Clicking a slot that already holds the selected skill requests 0 there, clearing
        /// it. When the slot is empty and the selected skill is not on the bar, only the final
        /// request is sent.
        /// </summary>
        private void SwapSkill(int nInput, int nClickPos)
        {
            NormalSkillBarHash bar = Helper.MainRole.NomalSkillBar;
            int nLocalId = bar.GetSkillIDByPos(nClickPos);
            int nCurPos = bar.GetSkillSlotPos(nInput);
            if (nLocalId == nInput)
            {
                Helper.MainRole.Skills.ReqUpdateSkillSlot(SkillSlotType.NORMAL, 0, nClickPos);
                return;
            }
            if (nLocalId != 0 || nCurPos != 0)
            {
                Helper.MainRole.Skills.ReqUpdateSkillSlot(SkillSlotType.NORMAL, nLocalId, nCurPos);
            }
            Helper.MainRole.Skills.ReqUpdateSkillSlot(SkillSlotType.NORMAL, nInput, nClickPos);
            // Redraws from the bar right away. The event ChangeSkillSlot redraw follows whenever that event
            // is raised.
            SetSkillSlot();
        }
        /// <summary>
        /// Resets the slot to the empty sprite with the lock hidden and the text shown. If the id
        /// has skill data, it then loads the icon and hides the text. bGray true makes the button
        /// non-interactable; SetSkillSlot passes false.
        /// </summary>
        private void SetSkillUI(int nSkillID, Image imgIcon, Image imgType, Button btn, bool bGray)
        {
            btn.interactable = !bGray;
            Utils.FindComponent<Image>(imgIcon.transform.parent.parent, "iconLock").gameObject.SetActive(false);
            Utils.FindComponent<Text>(imgIcon.transform.parent.parent, "Text").gameObject.SetActive(true);
            imgIcon.sprite = ResourceMgr.LoadSprite("Culture/Skill/UIMain_icon_skill_empty");
            SkillData dtSkill = DataMgr.Wrapper.SkillHash.GetUnit(nSkillID, false);
            if (dtSkill == null)
            {
                return;
            }
            string szIconPath = dtSkill.icon_path;
            imgIcon.sprite = ResourceMgr.LoadSprite(SkillIconPath + szIconPath);
            Utils.FindComponent<Text>(imgIcon.transform.parent.parent, "Text").gameObject.SetActive(false);
        }
        public void SetSkillSlot()
        {
            NormalSkillBarHash bar = Helper.MainRole.NomalSkillBar;
            ComboSkillBarHash bar2 = Helper.MainRole.ComboSkillBar;
            for (int i = 0; i < _imgSkills.Count; i++)
            {
                // Every position is cached before any slot is drawn.
                SetLocalId(i + 1);
            }
            SetComboSkillSlot(bar2);
            for (int i = 0; i < _imgSkills.Count; i++)
            {
                SetSkillUI(GetLocalId(i + 1), _imgSkills[i], _imgSkillTypes[i], _btnSkills[i], false);
            }
        }
        private void SetComboSkillSlot(ComboSkillBarHash comboBar)
        {
            // Only the combo bound to the AttackA key is shown in this widget.
            int comboSkillID = comboBar.GetComboSkillID(InputManager.InputKeyType.AttackA);
            SkillData dtSkill = DataMgr.Wrapper.SkillHash.GetUnit(comboSkillID, false);
            if (dtSkill != null)
            {
                _imgComboSkill.sprite = ResourceMgr.LoadSprite("Culture/Skill/Icon/" + dtSkill.icon_path);
            }
            else
            {
                _imgComboSkill.sprite = ResourceMgr.LoadSprite("Culture/Skill/UIMain_icon_skill_empty");
            }
            // Looked up with true. When the AttackA id has no combo data, the type icon is left
            // as it is.
            SkillComboData combo = DataMgr.Wrapper.SkillComboHash.GetUnit(comboSkillID, true);
            if (combo == null)
            {
                return;
            }
            ComboSkillSubType comboType = (ComboSkillSubType)combo.combo_type;
            // The sprite name is the enum member name without its first four characters, in lower
            // case. For example, a member named XXXXBlue would load UIMain_icon_skill_blue.
            string name = comboType.ToString().Substring(4);
            name = name.ToLower();
            _imgComboSkillType.sprite = ResourceMgr.LoadSprite("Culture/Skill/UIMain_icon_skill_" + name);
        }
        public override void OnEnable()
        {
            // Redraws each time the widget is shown, so slot changes made while it was hidden
            // appear.
            SetSkillSlot();
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)Logic.EvtType.ChangeSkillSlot, OnChangeSkillSlot);
        }
    }
}
