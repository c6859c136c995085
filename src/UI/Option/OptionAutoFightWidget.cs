/*
 * Builds the auto-fight options panel and keeps it in step with MainRole.AutoFight. Awake finds
 * every control, hooks up its handler, loads the stored settings into the controls and fills the
 * skill lists. Each handler writes its change straight back to MainRole.AutoFight. HP and MP
 * potions are chosen through one shared popup, _potions. The HP or MP button opens it, FindPotions
 * fills it with matching bag items, and SetPotions records the pick, updates that button's icon
 * and count, and hides the popup.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic.Culture;
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utils = Lannono.UI.Base.Utils;
using Lannono.Proto.FM;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Option
{
    public class OptionAutoFightWidget : Widget<OptionAutoFightWidget>
    {
        private Toggle _autoHP;
        private Toggle _autoMP;
        private Slider _hp;
        private Slider _mp;
        private Button _hpButton;
        private Button _mpButton;
        private Toggle _autoPick;
        private Slider _fightRange;
        private Transform _potions;
        private Transform _normalSkillContent;
        private Transform _buffSkillContent;
        /// <summary>
        /// Prefab instantiated once for each skill shown in either skill list.
        /// </summary>
        private string _skillGridPath = "Prefabs/UI/Option/AutoFightWidgetSkillGrid";

        public override void Awake()
        {
            _autoHP = Utils.FindComponent<Toggle>(transform, "bg/hp/toggle");
            _autoHP.onValueChanged.AddListener(OnAutoHP);

            _autoMP = Utils.FindComponent<Toggle>(transform, "bg/mp/toggle");
            _autoMP.onValueChanged.AddListener(OnAutoMP);
            
            _autoPick = Utils.FindComponent<Toggle>(transform, "bg/autopick");
            _autoPick.onValueChanged.AddListener(AutoPick);

            Toggle autoAcceptChk = Utils.FindComponent<Toggle>(transform, "bg/autoAcceptTeam");
            autoAcceptChk.isOn = MainRole.AutoFight.AutoAgreeApply;
            autoAcceptChk.onValueChanged.AddListener(MainRole.AutoFight.SetAutoAgreeApply);

            Toggle autoInTeamChk = Utils.FindComponent<Toggle>(transform, "bg/autoInTeam");
            autoInTeamChk.isOn = MainRole.AutoFight.AutoAgreeTeam;
            autoInTeamChk.onValueChanged.AddListener(MainRole.AutoFight.SetAutoAgreeTeam);
            
            _fightRange = Utils.FindComponent<Slider>(transform, "bg/range");
            _fightRange.wholeNumbers = true;
            _fightRange.minValue = 5;
            // The range runs from 5 to the configured "auto_fight_max_range" value. wholeNumbers
            // keeps the slider on integer steps, so the int cast in OnFightRange loses nothing.
            _fightRange.maxValue = Wrapper.MiscHash.GetUnit("auto_fight_max_range").value;
            _fightRange.value = _fightRange.maxValue;
            _fightRange.onValueChanged.AddListener(OnFightRange);

            _hp = Utils.FindComponent<Slider>(transform, "bg/hp/hpslider");
            _hp.onValueChanged.AddListener(HPSlider);
            _mp = Utils.FindComponent<Slider>(transform, "bg/mp/mpslider");
            _mp.onValueChanged.AddListener(MPSlider);
            
            _hpButton = Utils.FindComponent<Button>(transform, "bg/hp/hppotion");
            _hpButton.onClick.AddListener(OnHPPotionSelect);

            _mpButton = Utils.FindComponent<Button>(transform, "bg/mp/mppotion");
            _mpButton.onClick.AddListener(OnMPPotionSelect);

            // _potions is the popup, and its own Button covers the backdrop, so clicking outside
            // the list closes it. It starts hidden until a potion button opens it.
            _potions = transform.Find("bg/potions");
            _potions.GetComponent<Button>().onClick.AddListener(delegate {
                _potions.gameObject.SetActive(false);
            });
            _potions.gameObject.SetActive(false);

            _normalSkillContent = transform.Find("bg/skills/content");
            _buffSkillContent = transform.Find("bg/buffs/content");

            // The listeners are already attached, so any assignment here that changes a control's
            // value runs that control's handler. For example, the slider handlers refresh their
            // tip texts, and OnAutoHP or OnAutoMP may run their potion lookup.
            _autoHP.isOn = MainRole.AutoFight.UseHP;
            _autoMP.isOn = MainRole.AutoFight.UseMP;
            _autoPick.isOn = MainRole.AutoFight.AutoPick;
            _hp.value = MainRole.AutoFight.UseHPValue;
            _mp.value = MainRole.AutoFight.UseMPValue;
            _fightRange.value = MainRole.AutoFight.GetFightRange();

            // A potion icon is shown only when the stored setting already has a potion. SetPotions
            // also re-sends that potion to AutoFight and hides the popup.
            if (MainRole.AutoFight.UseHP)
            {
                Item hp = MainRole.AutoFight.GetHPPotion(); 
                if (hp != null)
                {
                    SetPotions(true, hp);
                }
            }
            if (MainRole.AutoFight.UseMP)
            {
                Item mp = MainRole.AutoFight.GetMPPotion();
                if (mp != null)
                {
                    SetPotions(false, mp);
                }
            }

            Utils.FindComponent<Text>(transform, "bg/potion").text = Wrapper.Language.GetStr("ui_option_potion");
            Utils.FindComponent<Text>(transform, "bg/func").text = Wrapper.Language.GetStr("ui_option_assist");
            Utils.FindComponent<Text>(transform, "bg/autopick/Text").text = Wrapper.Language.GetStr("ui_option_autopick");
            Utils.FindComponent<Text>(transform, "bg/range/title").text = Wrapper.Language.GetStr("ui_option_autofightrange");
            Utils.FindComponent<Text>(transform, "bg/skill").text = Wrapper.Language.GetStr("ui_option_skill");
            Utils.FindComponent<Text>(transform, "bg/buff").text = Wrapper.Language.GetStr("ui_option_buff");
            Utils.FindComponent<Text>(transform, "bg/autoInTeam/Text").text = Wrapper.Language.GetStr("ui_option_autoInTeam");
            Utils.FindComponent<Text>(transform, "bg/autoAcceptTeam/Text").text = Wrapper.Language.GetStr("ui_option_autoAcceptTeam");
            InitSkills();
        }

        /// <summary>
        /// Sorts the main role's active skills into the two lists. Any skill that AutoFight reports
        /// as a buff goes to the buff list. Other active skills go to the normal list only when
        /// their type is 2, and all remaining skills are not shown.
        /// </summary>
        private void InitSkills()
        {
            foreach (var skill in MainRole.Skills.Gets())
            {
                SkillData skillData = skill.Value.GetData();
                if (skillData.is_active)
                {                    
                    if (!InitBuffSkillGrid(skillData))
                    {
                        if (skillData.type == 2)
                        {
                            InitSkillGrid(_normalSkillContent, skillData);
                        }                        
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the skill was placed in the buff list, which tells InitSkills not to
        /// try the normal list.
        /// </summary>
        private bool InitBuffSkillGrid(SkillData skillData)
        {
            if (MainRole.AutoFight.IsBUffSkill(skillData.id))
            {
                InitSkillGrid(_buffSkillContent, skillData);
                return true;
            }
            return false;
        }

        private void OnSkillClick(bool isOn ,SkillData skillData)
        {
            Debug.LogError(Wrapper.Language.GetStr(skillData.name));
            if (isOn)
            {
                MainRole.AutoFight.SelectSkill(skillData.id);
            }
            else
            {
                MainRole.AutoFight.NoSelectSkill(skillData.id);
            }
        }

        /// <summary>
        /// Creates one skill toggle under the given content, sets its icon and name, and links it
        /// to skill selection in AutoFight.
        /// </summary>
        private void InitSkillGrid(Transform conetent, SkillData skillData)
        {
            GameObject go = Lannono.Base.ResourceMgr.Instantiate(_skillGridPath);
            Utils.SetParent(conetent, go.transform);
            Utils.FindComponent<Image>(go.transform, "icon").sprite = Lannono.Base.ResourceMgr.LoadSprite("Culture/Skill/Icon/" + skillData.icon_path);
            Utils.FindComponent<Text>(go.transform, "Text").text = Wrapper.Language.GetStr(skillData.name);
            // Type 1 skills whose combo type is 3 share the buff list's ToggleGroup, so turning
            // one of them on turns the others in that group off.
            if (skillData.type == 1)
            {
                var skillCombo = Wrapper.SkillComboHash.GetUnit(skillData.id);
                if (skillCombo.combo_type == 3)         // 技能类型Buff
                {
                    go.transform.GetComponent<Toggle>().group = _buffSkillContent.GetComponent<ToggleGroup>();
                }
            }
          
            // The listener is attached before isOn is set. When the stored selection differs from
            // the prefab's state, OnSkillClick runs and re-sends that same selection.
            go.transform.GetComponent<Toggle>().onValueChanged.AddListener((bool isON) => {
                OnSkillClick(isON ,skillData);
            });
            go.transform.GetComponent<Toggle>().isOn = MainRole.AutoFight.IsSelectedSkill(skillData.id);
        }

        private void AutoPick(bool isOn)
        {
            MainRole.AutoFight.SetAutoPick(isOn);
        }

        /// <summary>
        /// Turning auto-HP on reuses the stored potion if there is one. Otherwise it rebuilds the
        /// popup list with HP potions, without showing the popup.
        /// </summary>
        private void OnAutoHP(bool isOn)
        {
            MainRole.AutoFight.SetUseHP(isOn);
            if (isOn)
            {
                Item hp = MainRole.AutoFight.GetHPPotion();
                if (hp != null)
                {
                    SetPotions(true, hp);
                    return;
                }
                FindPotions(true);
            }
        }

        /// <summary>
        /// The tip shows the slider value times 100, truncated: 0.357 gives 35.
        /// </summary>
        private void HPSlider(float hpValue)
        {
            MainRole.AutoFight.SetUseHPPotionValue(hpValue);
            int tmp = (int)(hpValue * 100);
            Utils.FindComponent<Text>(_hp.transform.parent, "tip").text = string.Format(Wrapper.Language.GetStr("ui_option_autohpvalue"), tmp);
        }

        private void OnHPPotionSelect()
        {
            _potions.gameObject.SetActive(true);
            // Moves the popup's panel to the HP button's anchored position, so the list appears
            // beside the button that opened it.
            Utils.RectTransform(_potions.transform.Find("bg")).anchoredPosition = Utils.RectTransform(_hpButton).anchoredPosition;
            FindPotions(true);
        }

        /// <summary>
        /// Same flow as OnAutoHP, for MP potions.
        /// </summary>
        private void OnAutoMP(bool isOn)
        {
            MainRole.AutoFight.SetUseMP(isOn);
            if (isOn)
            {
                Item mp = MainRole.AutoFight.GetMPPotion();
                if (mp != null)
                {
                    SetPotions(false, mp);
                    return;
                }
                FindPotions(false);
            }
        }

        /// <summary>
        /// Same percent conversion as HPSlider: 0.5 shows 50.
        /// </summary>
        private void MPSlider(float mpValue)
        {
            MainRole.AutoFight.SetUseMPPotionValue(mpValue);
            int tmp = (int)(mpValue * 100);
            Utils.FindComponent<Text>(_mp.transform.parent, "tip").text = string.Format(Wrapper.Language.GetStr("ui_option_autompvalue"), tmp);
        }

        private void OnMPPotionSelect()
        {
            _potions.gameObject.SetActive(true);
            Utils.RectTransform(_potions.transform.Find("bg")).anchoredPosition = Utils.RectTransform(_mpButton).anchoredPosition;
            FindPotions(false);
        }

        /// <summary>
        /// Rebuilds the popup list with every bag item usable as an HP potion (hp true) or an MP
        /// potion (hp false). Old grids are destroyed first, so repeated opens do not stack
        /// entries.
        /// </summary>
        private void FindPotions(bool hp)
        {
            Utils.DestroyChilds(_potions.Find("bg/scrollrect/content"));
            ICollection<Item> items = MainRole.Items.GetValues();
            int type = hp ? (int)BuffData.buff_type_t.BuffTypeHPRedu : (int)BuffData.buff_type_t.BuffTypeMPRedu;

            foreach (var item in items)
            {
                ItemData itemData = item.GetData();
                // Only usable medicine items whose effect is a buffer group can qualify;
                // everything else is skipped.
                if (itemData.classify != (int)ItemData.type_t.Medicine || !itemData.can_use || itemData.effect.type != (int)ItemData.item_effect_type.ItemEffectBufferGroup)
                {
                    continue;
                }
                // The group's buffs are looked up at ids param*10+1 and param*10+2; for example,
                // param 37 gives 371 and 372. The second lookup may return null, which the test
                // below allows for. The item is kept if either buff has the wanted effect type.
                BuffData buffData = Wrapper.BuffHash.GetUnit(itemData.effect.param * 10 + 1);
                BuffData buffData2 = Wrapper.BuffHash.GetUnit(itemData.effect.param * 10 + 2, false);
                if (buffData.effect.type != type && (buffData2 == null || buffData2.effect.type != type))
                {
                    continue;
                }
                
                AwardItemGrid grid = Widget<AwardItemGrid>.Create("Culture/Item/BagGridWidget");
                Utils.SetParent(_potions.Find("bg/scrollrect/content"), grid.transform);
                grid.Id = (ulong)itemData.id;
                grid.Count = item.ItemInfo.overlap_count;
                // The delegate captures this iteration's item and the hp flag, so clicking a grid
                // picks that exact item for the right slot.
                grid.OnClickEvent = delegate (AwardItemGrid Widget)
                {
                    SetPotions(hp, item);
                };
            }
        }

        /// <summary>
        /// Registers the item with AutoFight as the HP or MP potion, shows its icon and stack count
        /// on the matching button, and closes the popup.
        /// </summary>
        private void SetPotions(bool hp, Item item)
        {
            Image icon;
            if (hp)
            {
                icon = Utils.FindComponent<Image>(_hpButton.transform, "Image");
                MainRole.AutoFight.PlayerSetHPPotion(item.ItemInfo);
            }
            else
            {
                icon = Utils.FindComponent<Image>(_mpButton.transform, "Image");
                MainRole.AutoFight.PlayerSetMPPotion(item.ItemInfo);
            }
            icon.sprite = Utils.GetItemIconByDataId(item.ItemInfo.data_id);
            Utils.FindComponent<Text>(icon.transform.parent, "count").text = item.ItemInfo.overlap_count.ToString();
            _potions.gameObject.SetActive(false);
        }

        /// <summary>
        /// Stores the range as an int and prints it on the slider handle.
        /// </summary>
        private void OnFightRange(float range)
        {
            MainRole.AutoFight.SetFightRange((int)range);
            Utils.FindComponent<Text>(_fightRange.transform, "HandleSlideArea/Handle/Text").text = range.ToString();
        }
    }
}
