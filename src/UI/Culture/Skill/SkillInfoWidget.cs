/*
 * Base class for skill detail panels. It fills the name, the description and the distance, type,
 * cooldown and cost fields. The skill cell, SP display and requirement text are left to derived
 * panels through CreateGrid and ShowSkillUpLimit. Init sets Id and, when the id has skill data,
 * shows the base info, clears _tfSkillPos, builds the grid and then the limits. A SkillSPRecover
 * event, registered in Awake and removed in OnDestroy, rebuilds only the grid so SP changes
 * appear. The learn button asks the role's Skills to learn Id, and the add-SP button uses one
 * matching SP item from the inventory.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic.Culture;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CLSkill = Lannono.Logic.Culture.Skill;
using CLItem = Lannono.Logic.Culture.Item;

namespace Lannono.UI.Culture.Skill
{
    public class SkillInfoWidget<T> : Widget<T> 
        where T : Widget<T>, new()
    {
        protected Text _skillName;
        protected Text _skillDesc;
        protected Text _spTxt;
        protected Text _txtLimit;
        protected Text _distance;
        protected Text _damageType;
        protected Text _cd;
        protected Text _cost;
        protected Text _txtStudy;
        protected Image _spImg;
        protected Image _icon;
        protected Image _bgType;
        protected Button _btnStudy;
        protected Button _btnConfig;
        protected Button _btnAddSp;
        protected Transform _tfLimitPos;
        protected Transform _tfCostItem;
        protected Transform _tfSkillPos;
        /// <summary>
        /// The skill being shown. Init sets it, and the SP refresh and button handlers read it
        /// again later.
        /// </summary>
        public int Id { get; set; }

        public override void Awake()
        {
            _tfSkillPos = transform.Find("bg/SkillPos");
            _tfLimitPos = transform.Find("bg/LimitPos");
            _txtLimit = Utils.FindComponent<Text>(transform, "bg/TextLimit");
            _tfCostItem = transform.Find("bg/LimitPos/CostItemPos");
            _skillName = Utils.FindComponent<Text>(transform, "bg/skillName");
            _spTxt = Utils.FindComponent<Text>(transform, "bg/SP/value");
            _spImg = Utils.FindComponent<Image>(transform, "bg/SP/bg/imgValue");
            _distance = Utils.FindComponent<Text>(transform, "bg/Params/distance/Value");
            _damageType = Utils.FindComponent<Text>(transform, "bg/Params/type/Value");
            _cd = Utils.FindComponent<Text>(transform, "bg/Params/cd/Value");
            _cost = Utils.FindComponent<Text>(transform, "bg/Params/cost/Value");
            _icon = Utils.FindComponent<Image>(transform, "bg/mask/iconMain");
            _bgType = Utils.FindComponent<Image>(transform, "bg/bgType");
            _btnStudy = Utils.FindComponent<Button>(transform, "bg/ScrollView/Viewport/Content/btnStudy");
            _btnConfig = Utils.FindComponent<Button>(transform, "bg/ScrollView/Viewport/Content/btnConfig");
            _txtStudy = Utils.FindComponent<Text>(transform, "bg/ScrollView/Viewport/Content/btnStudy/Text");
            _btnAddSp = Utils.FindComponent<Button>(transform, "bg/ScrollView/Viewport/Content/btnAddSp");
            _skillDesc = Utils.FindComponent<Text>(transform, "bg/SkillDesc");
            // Add-SP starts hidden. A derived CreateGrid turns it on when SP is short.
            _btnAddSp.gameObject.SetActive(false);
            _txtLimit.text = string.Empty;
            // From Awake onward, SP events reach this panel even before Start. OnDestroy removes
            // the handler.
            EvtDispatcher.Register((int)Logic.EvtType.SkillSPRecover, SPRefresh);
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)Logic.EvtType.SkillSPRecover, SPRefresh);
        }
        private void SPRefresh(object obj)
        {
            CLSkill lcSkill = Helper.MainRole.Skills.Get(Id, false);
            SkillData dtSkill = DataMgr.Wrapper.SkillHash.GetUnit(Id, false);
            if (dtSkill == null)
            {
                return;
            }
            // The old cell is destroyed before the new one is made, so repeated SP events leave a
            // single cell.
            Utils.DestroyChilds(_tfSkillPos);
            CreateGrid(dtSkill, lcSkill);
        }
        public override void Start()
        {
            base.Start();
            _btnStudy.onClick.AddListener(OnClickStudy);
            _btnConfig.onClick.AddListener(OnClickConfig);
            _btnAddSp.onClick.AddListener(OnClickAddSp);
        }
        /// <summary>
        /// When Id has no skill data, Id is still updated but the panel keeps its previous
        /// contents.
        /// </summary>
        public void Init(int uID)
        {
            Id = uID;
            CLSkill lcSkill = Helper.MainRole.Skills.Get(Id, false);
            SkillData dtSkill = DataMgr.Wrapper.SkillHash.GetUnit(Id, false);
            if (dtSkill == null)
            {
                return;
            }
            ShowSkillBaseInfo(dtSkill, lcSkill);
            Utils.DestroyChilds(_tfSkillPos);
            CreateGrid(dtSkill, lcSkill);
            ShowSkillUpLimit(dtSkill, lcSkill);
        }
        private void OnClickAddSp()
        {
            CLSkill lcSkill = Helper.MainRole.Skills.Get(Id, false);
            SkillComboData combo = DataMgr.Wrapper.SkillComboHash.GetUnit(Id, false);
            // Requires all five conditions: learned, a combo row, SP-consuming, SP below sp_point,
            // and a nonzero SP item id. Otherwise the cannot-add prompt shows.
            if (lcSkill != null && combo != null && lcSkill.IsConsumeSp() && lcSkill.SkillInfo.sp < combo.sp_point && combo.sp_item != 0)
            {
                // Uses the first inventory item whose data_id matches and requests one use, so
                // each click adds at most one item's worth.
                CLItem item = Helper.MainRole.Items.GetValues().FirstOrDefault(i => i.ItemInfo.data_id == combo.sp_item);
                if (item != null)
                {
                    Helper.MainRole.Items.ItemUseReq(item.ItemInfo.id, 1);
                }
                else
                {
                    PromptBoxMgr.Open(DataMgr.Wrapper.Language.GetStr("ui_protectitem_notenough"), 1);
                }
            }
            else
            {
                PromptBoxMgr.Open(DataMgr.Wrapper.Language.GetStr("ui_comboskill_cannotaddsp"), 1);
            }
        }
        protected virtual void OnClickStudy()
        {
            // Id is sent cast to uint.
            Helper.MainRole.Skills.ReqLearnSkill((uint)Id);
        }
        /// <summary>
        /// Does nothing in the base panel. The combo panel overrides it.
        /// </summary>
        protected virtual void OnClickConfig()
        {

        }
        private void ShowSkillBaseInfo(SkillData dtSkill, CLSkill lcSkill)
        {
            // A learned skill takes its name from the role's skill. Otherwise the localized data
            // name is used.
            _skillName.text = (lcSkill != null) ? lcSkill.GetName() : DataMgr.Wrapper.Language.GetStr(dtSkill.name);
            string szDescTips = DataMgr.Wrapper.Language.GetStr(dtSkill.instruction);
            // The localized instruction is formatted with 0 and 1 filling any {0} and {1}
            // placeholders.
            _skillDesc.text = string.Format(szDescTips, 0, 1);
            string szNullAttr = DataMgr.Wrapper.Language.GetStr("ui_skill_null");
            // Only active skills show cooldown, range and cost. A zero cd, zero distance, or zero
            // consume type or value shows the null text instead. For example, cd 5 shows "5"
            // followed by the localized seconds unit. Passive skills show the null text in all
            // three fields.
            if (dtSkill.is_active)
            {
                _damageType.text = DataMgr.Wrapper.Language.GetStr("ui_skill_active");
                if (dtSkill.cd != 0)
                {
                    _cd.text = dtSkill.cd.ToString() + DataMgr.Wrapper.Language.GetStr("ui_second");
                }
                else
                {
                    _cd.text = szNullAttr;
                }
                if (dtSkill.attack_distance != 0)
                {
                    _distance.text = dtSkill.attack_distance.ToString() + DataMgr.Wrapper.Language.GetStr("ui_meter");
                }
                else
                {
                    _distance.text = szNullAttr;
                }
                if (dtSkill.consume_type != 0 && dtSkill.consume_val != 0)
                {
                    _cost.text = (dtSkill.consume_val).ToString() + " " + Utils.GetAttrStr(dtSkill.consume_type, false);
                }
                else
                {
                    _cost.text = szNullAttr;
                }
            }
            else
            {
                _damageType.text = DataMgr.Wrapper.Language.GetStr("ui_skill_notactive");
                _cd.text = szNullAttr;
                _distance.text = szNullAttr;
                _cost.text = szNullAttr;
            }
        }
        /// <summary>
        /// Hook for derived panels. The base panel draws no cell.
        /// </summary>
        protected virtual void CreateGrid(SkillData dtSkill, CLSkill lcSkill)
        {

        }
        /// <summary>
        /// Hook for derived panels. The base panel writes no requirement text.
        /// </summary>
        protected virtual void ShowSkillUpLimit(SkillData dtSkill, CLSkill lcSkill)
        {

        }
        /// <summary>
        /// Swaps the button's Image sprite between the gray and blue button art. A null button is
        /// ignored.
        /// </summary>
        protected void SetBtnGray(Button btn, bool bGray)
        {
            if (btn == null)
            {
                return;
            }
            if (bGray)
            {
                btn.GetComponent<Image>().sprite = ResourceMgr.LoadSprite("Common/Button/icon_btn_gray");
            }
            else
            {
                btn.GetComponent<Image>().sprite = ResourceMgr.LoadSprite("Common/Button/icon_btn_blue");
            }
        }
    }
}
