/*
 * Renders one skill cell with a level label, an icon, a frame coloured by skill kind and a focus
 * highlight. Awake caches child components by path and resets the cell. Start wires the button and
 * calls ShowSkill, which reads Id against the skill data and the main role's learned skills.
 * ShowSkill runs SetSkillLevel, SetSkillIcon, SetSkillType and SetMask in that order. The level,
 * icon, mask and click steps are virtual so derived cells can change them. Id must be set before
 * Start, or ShowSkill must be called again after changing it.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic.Culture;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CLSkill = Lannono.Logic.Culture.Skill;
namespace Lannono.UI.Culture.Skill
{
    /// <summary>
    /// T is the concrete derived cell type, handed back to Widget&lt;T&gt; so that
    /// Widget&lt;T&gt;.Create gives back that type.
    /// </summary>
    public class BaseSkillGridWidget<T> : Widget<T> where T : Widget<T>, new()
    {
        protected Text _level;
        protected Image _icon;
        protected Image _mask;
        protected Image _bgType;
        protected Image _bgFocus;
        protected Image _bgLevel;
        public Transform _tsLine;
        /// <summary>
        /// Folder prefix for icon sprites. SetSkillIcon appends the data's icon path and, for
        /// unlearned skills, a "_gray" suffix.
        /// </summary>
        public const string SkillIconPath = "Culture/Skill/Icon/";
        /// <summary>
        /// Folder prefix for the frame sprites chosen in the tree branch of SetSkillType.
        /// </summary>
        public const string SkillUIPath = "Culture/Skill/";
        /// <summary>
        /// Key into the skill data and the role's skills. With Id 0, OnClick turns the focus frame
        /// off.
        /// </summary>
        public int Id { get; set; }
        public int Index { get; set; }
        public override void Awake()
        {
            _level = Utils.FindComponent<Text>(transform, "bgLevel/Text");
            _mask = Utils.FindComponent<Image>(transform, "mask");
            _icon = Utils.FindComponent<Image>(transform, "mask/Icon");
            _bgType = Utils.FindComponent<Image>(transform, "bgType");
            _bgLevel = Utils.FindComponent<Image>(transform, "bgLevel");
            _bgFocus = Utils.FindComponent<Image>(transform, "bgFocus");
            _tsLine = transform.Find("LinePos");
            // The cell starts unfocused with a blank level. ShowSkill fills in the rest during
            // Start.
            _bgFocus.gameObject.SetActive(false);
            _level.text = "";
            _icon.gameObject.SetActive(true);
            _bgType.gameObject.SetActive(true);
        }
        public void SetFocus(bool bFocus)
        {
            _bgFocus.gameObject.SetActive(bFocus);
        }
        public override void Start()
        {
            base.Start();
            transform.GetComponent<Button>().onClick.AddListener(OnClick);
            // Runs after the listener is added. If Id has no SkillHash entry, ShowSkill returns
            // early and the cell keeps its Awake state.
            ShowSkill();
        }
        protected virtual void SetMask()
        {
            // Base cells only disable the mask Image component, not its GameObject, so the icon
            // child stays visible.
            _mask.enabled = false;
        }
        public void ShowSkill()
        {
            SkillData dtSkill = DataMgr.Wrapper.SkillHash.GetUnit(Id, false);
            if (dtSkill == null)
            {
                return;
            }
            CLSkill clSkill = Helper.MainRole.Skills.Get(Id, false);
            // A skill the main role has not learned passes level 0, which SetSkillLevel turns into
            // the not-learned text.
            SetSkillLevel((clSkill != null) ? clSkill.SkillInfo.level : 0);
            SetSkillIcon(dtSkill.icon_path);
            SetSkillType(dtSkill.type);
            SetMask();
        }
        protected virtual void SetSkillIcon(string szPath)
        {
            // Learned state comes from the main role's skills, not from the data. For example,
            // icon path "abc" loads Culture/Skill/Icon/abc_gray until the skill is learned.
            if (Helper.MainRole.Skills.Get(Id, false) == null)
            {
                _icon.sprite = ResourceMgr.LoadSprite(SkillIconPath + szPath + "_gray");
                return;
            }
            _icon.sprite = ResourceMgr.LoadSprite(SkillIconPath + szPath);
        }
        protected virtual void SetSkillLevel(int nLv)
        {
            if (nLv != 0)
            {
                // Shows the current level over the maximum, for example 3/5 when the level is 3
                // and GetSkillMaxLevel returns 5.
                _level.text = nLv + "/" + SkillHash.GetSkillMaxLevel(Id);
            }
            else
            {
                _level.text = DataMgr.Wrapper.Language.GetStr("未学习");
            }
        }
        /// <summary>
        /// Type 1 picks the frame by combo_type: 1 blue, 2 red, 3 green, anything else gray. Type 2
        /// picks it by the tree entry's target: 1 red, 2 green, anything else yellow. Any other
        /// type hides the frame object.
        /// </summary>
        private void SetSkillType(int nMainType)
        {
            if (nMainType == 1)
            {
                // Looked up with true. When the Id has no combo row, the frame sprite is left as
                // it is.
                SkillComboData combo = DataMgr.Wrapper.SkillComboHash.GetUnit(Id, true);
                if (combo != null)
                {
                    if (combo.combo_type == 1)
                    {
                        _bgType.sprite = ResourceMgr.LoadSprite("Culture/Skill/" + "UIMain_icon_skill_square_blue");
                    }
                    else if (combo.combo_type == 2)
                    {
                        _bgType.sprite = ResourceMgr.LoadSprite("Culture/Skill/" + "UIMain_icon_skill_square_red");
                    }
                    else if (combo.combo_type == 3)
                    {
                        _bgType.sprite = ResourceMgr.LoadSprite("Culture/Skill/" + "UIMain_icon_skill_square_green");
                    }
                    else
                    {
                        _bgType.sprite = ResourceMgr.LoadSprite("Culture/Skill/" + "UIMain_icon_skill_gray");
                    }
                }
            }
            else if (nMainType == 2)
            {
                // Scans all tree units and takes the first one whose id matches.
                SkillTreeData tree = DataMgr.Wrapper.SkillTreeHash.GetUnits().Where(e => e.id == Id).FirstOrDefault();
                string name = "";
                if (tree.target == 1)
                {
                    name = "UIMain_icon_skill_square_red";
                }
                else if (tree.target == 2)
                {
                    name = "UIMain_icon_skill_square_green";
                }
                else if (tree.target == 3)
                {
                    name = "UIMain_icon_skill_square_yellow";
                }
                else
                {
                    name = "UIMain_icon_skill_square_yellow";
                }
                _bgType.sprite = ResourceMgr.LoadSprite(SkillUIPath + name);
            }
            else
            {
                _bgType.gameObject.SetActive(false);
            }
        }
        protected virtual void OnClick()
        {
            // Base cells only toggle focus on click, and never for Id 0. The combo and normal
            // cells replace this with their OnClickEvent callback.
            _bgFocus.gameObject.SetActive(Id != 0);
        }
    }
}
