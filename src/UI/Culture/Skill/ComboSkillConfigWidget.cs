/*
 * Shows the main role's five colour-keyed combo skill slots and lets the player put the skill
 * selected in the owning tree into one of them. Awake finds each slot's name text, icon and type
 * background under bg/skillX and gives each background a fixed colour sprite. Start wires up the
 * clicks and draws once. Drawing reads the skill id stored at each colour's bar position into
 * _slots, then renders it through SetSkillUI. A slot click only sends a request carrying the
 * tree's SelectID; the redraw comes back through event ChangeSkillSlot, and OnRefresh redraws as
 * well.
 */
using System;
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Lannono.UI.Culture.Skill
{
    /// <summary>
    /// 组合技能配置面板
    /// </summary>
    public class ComboSkillConfigWidget : Widget<ComboSkillConfigWidget>
    {
        // 保存技能快捷面板
        private Dictionary<int, int> _slots = new Dictionary<int, int>();
        /// <summary>
        /// Each colour has one name text, one icon and one type background, all under the same
        /// bg/skillX node; SetSkillUI depends on that layout to find the slot's iconLock.
        /// </summary>
        private Text _txtBlue;
        private Text _txtRed;
        private Text _txtGreen;
        private Text _txtYellow;
        private Text _txtWhite;
        private Image _imgBlue;
        private Image _imgRed;
        private Image _imgGreen;
        private Image _imgYellow;
        private Image _imgWhite;

        private Image _imgBlueType;
        private Image _imgRedType;
        private Image _imgGreenType;
        private Image _imgYellowType;
        private Image _imgWhiteType;

        /// <summary>
        /// The info button hands control back to the tree's info panel; it has no effect when no
        /// tree is attached.
        /// </summary>
        private Button _info;

        // 选中技能树
        public ComboSkillTreeWidget tree = null;

        /// <summary>
        /// A skill's icon loads from SkillIconPath plus its icon_path. Slot backgrounds and the
        /// empty-slot art load from SkillUIPath.
        /// </summary>
        public const string SkillIconPath = "Culture/Skill/Icon/";
        public const string SkillUIPath = "Culture/Skill/";

        public override void Awake()
        {
            _txtBlue = Utils.FindComponent<Text>(transform, "bg/skillBlue/txtBlue");
            _txtRed = Utils.FindComponent<Text>(transform, "bg/skillRed/txtRed");
            _txtGreen = Utils.FindComponent<Text>(transform, "bg/skillGreen/txtGreen");
            _txtWhite = Utils.FindComponent<Text>(transform, "bg/skillWhite/txtWhite");
            _txtYellow = Utils.FindComponent<Text>(transform, "bg/skillYellow/txtYellow");

            _imgBlue = Utils.FindComponent<Image>(transform, "bg/skillBlue/mask/icon");
            _imgRed = Utils.FindComponent<Image>(transform, "bg/skillRed/mask/icon");
            _imgGreen = Utils.FindComponent<Image>(transform, "bg/skillGreen/mask/icon");
            _imgWhite = Utils.FindComponent<Image>(transform, "bg/skillWhite/mask/icon");
            _imgYellow = Utils.FindComponent<Image>(transform, "bg/skillYellow/mask/icon");

            _imgBlueType = Utils.FindComponent<Image>(transform, "bg/skillBlue/iconBg");
            _imgRedType = Utils.FindComponent<Image>(transform, "bg/skillRed/iconBg");
            _imgGreenType = Utils.FindComponent<Image>(transform, "bg/skillGreen/iconBg");
            _imgWhiteType = Utils.FindComponent<Image>(transform, "bg/skillWhite/iconBg");
            _imgYellowType = Utils.FindComponent<Image>(transform, "bg/skillYellow/iconBg");

            _info = Utils.FindComponent<Button>(transform, "bg/btnInfo");

            // Texts start blank, so nothing stale shows before Start's first SetSkillUI pass fills
            // them.
            _txtBlue.text = "";
            _txtRed.text = "";
            _txtGreen.text = "";
            _txtWhite.text = "";
            _txtYellow.text = "";

            // Backgrounds are fixed per colour and never change after Awake; yellow and white
            // share the gray sprite.
            _imgBlueType.sprite = ResourceMgr.LoadSprite(SkillUIPath + "UIMain_icon_skill_blue");
            _imgRedType.sprite = ResourceMgr.LoadSprite(SkillUIPath + "UIMain_icon_skill_red");
            _imgGreenType.sprite = ResourceMgr.LoadSprite(SkillUIPath + "UIMain_icon_skill_green");
            _imgWhiteType.sprite = ResourceMgr.LoadSprite(SkillUIPath + "UIMain_icon_skill_gray");
            _imgYellowType.sprite = ResourceMgr.LoadSprite(SkillUIPath + "UIMain_icon_skill_gray");
        }

        /// <summary>
        /// 设置技能到快捷栏
        /// </summary>
        private void SetSkillSlot()
        {
            // Each colour's enum value is also its position on the combo bar. For example, Red
            // reads bar position (int)ComboSkillSubTypeRed and stores the result under that same
            // key in _slots.
            ComboSkillBarHash cSkillBar = Helper.MainRole.ComboSkillBar;

            _slots[(int) ComboSkillSubType.ComboSkillSubTypeBlue] = cSkillBar.GetSkillIDByPos((int) ComboSkillSubType.ComboSkillSubTypeBlue);
            _slots[(int) ComboSkillSubType.ComboSkillSubTypeRed] = cSkillBar.GetSkillIDByPos((int) ComboSkillSubType.ComboSkillSubTypeRed);
            _slots[(int) ComboSkillSubType.ComboSkillSubTypeYellow] = cSkillBar.GetSkillIDByPos((int) ComboSkillSubType.ComboSkillSubTypeYellow);
            _slots[(int) ComboSkillSubType.ComboSkillSubTypeGreen] = cSkillBar.GetSkillIDByPos((int) ComboSkillSubType.ComboSkillSubTypeGreen);
            _slots[(int) ComboSkillSubType.ComboSkillSubTypeWhite] = cSkillBar.GetSkillIDByPos((int) ComboSkillSubType.ComboSkillSubTypeWhite);

            // Each slot is drawn from the id cached just above, so after this method returns
            // _slots matches what is on screen.
            SetSkillUI(_slots[(int) ComboSkillSubType.ComboSkillSubTypeBlue], ComboSkillSubType.ComboSkillSubTypeBlue, _imgBlue, _txtBlue);
            SetSkillUI(_slots[(int) ComboSkillSubType.ComboSkillSubTypeRed], ComboSkillSubType.ComboSkillSubTypeRed, _imgRed, _txtRed);
            SetSkillUI(_slots[(int) ComboSkillSubType.ComboSkillSubTypeGreen], ComboSkillSubType.ComboSkillSubTypeGreen, _imgGreen, _txtGreen);
            SetSkillUI(_slots[(int) ComboSkillSubType.ComboSkillSubTypeYellow], ComboSkillSubType.ComboSkillSubTypeYellow, _imgYellow, _txtYellow);
            SetSkillUI(_slots[(int) ComboSkillSubType.ComboSkillSubTypeWhite], ComboSkillSubType.ComboSkillSubTypeWhite, _imgWhite, _txtWhite);
        }

        public override void Start()
        {
            base.Start();
            // Listeners are added in Start, which Unity calls once, so each button gets a single
            // handler.
            _info.onClick.AddListener(OnClickInfo);
            // Event ChangeSkillSlot re-reads the bar and redraws all five slots; it is removed in OnDestroy
            // with the same id and handler.
            EvtDispatcher.Register((int)Logic.EvtType.ChangeSkillSlot, OnChangeSkillSlot, 0);
            // Each icon's GameObject gets a clickable button. The lambda passes that GameObject,
            // and the handler only checks it for null.
            Utils.GetGoButton(_imgBlue.gameObject).onClick.AddListener(() =>
            {
                OnClickSkillBlue(_imgBlue.gameObject);
            });

            Utils.GetGoButton(_imgRed.gameObject).onClick.AddListener(() =>
            {
                OnClickSkillRed(_imgRed.gameObject);
            });

            Utils.GetGoButton(_imgGreen.gameObject).onClick.AddListener(() =>
            {
                OnClickSkillGreen(_imgGreen.gameObject);
            });

            Utils.GetGoButton(_imgYellow.gameObject).onClick.AddListener(() =>
            {
                OnClickSkillYellow(_imgYellow.gameObject);
            });

            Utils.GetGoButton(_imgWhite.gameObject).onClick.AddListener(() =>
            {
                OnClickSkillWhite(_imgWhite.gameObject);
            });

            // The first draw comes after the event registration, so a bar change arriving after
            // this point still triggers a redraw.
            SetSkillSlot();
        }

        /// <summary>
        /// The payload is ignored; all five positions are read again from the bar.
        /// </summary>
        private void OnChangeSkillSlot(object param)
        {
            SetSkillSlot();
        }

        /// <summary>
        /// Sets the tree's mode to info (bSet true, bConfig false). SetBaseOptChange then
        /// deactivates this widget's GameObject and shows the info panel.
        /// </summary>
        private void OnClickInfo()
        {
            if (tree != null)
            {
                tree.SetBaseOptChange(true, false);
            }
        }

        /// <summary>
        /// Redraws from the bar, the same work the ChangeSkillSlot handler does.
        /// </summary>
        protected override void OnRefresh()
        {
            SetSkillSlot();
        }

        /// <summary>
        /// Returns 0 when no tree is attached, so a slot click then requests skill id 0 for that
        /// position.
        /// </summary>
        private int GetSelectID()
        {
            if (tree != null)
            {
                return tree.SelectID;
            }

            return 0;
        }

        /// <summary>
        /// A click sends the tree's selected skill and this colour's position; the display only
        /// changes when event ChangeSkillSlot arrives, not here.
        /// </summary>
        private void OnClickSkillBlue(GameObject go)
        {
            if (go == null)
            {
                return ;
            }
            // SkillSlotTypeKey picks the key bar. The position argument is the colour's enum
            // value, the same value SetSkillSlot later reads back.
            Helper.MainRole.Skills.ReqUpdateSkillSlot( SkillSlotType.SkillSlotTypeKey, GetSelectID(), (int)ComboSkillSubType.ComboSkillSubTypeBlue);
        }

        private void OnClickSkillGreen(GameObject go)
        {
            if (go == null)
            {
                return ;
            }
            Helper.MainRole.Skills.ReqUpdateSkillSlot( SkillSlotType.SkillSlotTypeKey, GetSelectID(), (int)ComboSkillSubType.ComboSkillSubTypeGreen);
        }

        private void OnClickSkillRed(GameObject go)
        {
            if (go == null)
            {
                return ;
            }
            Helper.MainRole.Skills.ReqUpdateSkillSlot( SkillSlotType.SkillSlotTypeKey, GetSelectID(), (int)ComboSkillSubType.ComboSkillSubTypeRed);
        }

        private void OnClickSkillYellow(GameObject go)
        {
            if (go == null)
            {
                return ;
            }
            Helper.MainRole.Skills.ReqUpdateSkillSlot( SkillSlotType.SkillSlotTypeKey, GetSelectID(), (int)ComboSkillSubType.ComboSkillSubTypeYellow);
        }

        private void OnClickSkillWhite(GameObject go)
        {
            if (go == null)
            {
                return ;
            }
            Helper.MainRole.Skills.ReqUpdateSkillSlot( SkillSlotType.SkillSlotTypeKey, GetSelectID(), (int)ComboSkillSubType.ComboSkillSubTypeWhite);
        }

        /// <summary>
        /// Starts from the empty icon and a blank name; only a colour the role's class may use,
        /// holding a skill with data, gets a real icon. Example: an allowed colour whose id has no
        /// skill data shows the empty icon and the ui_skill_notconfig text. A colour the class may
        /// not use shows ui_skill_joblimit with the lock visible, whatever nSkillID is.
        /// </summary>
        private void SetSkillUI(int nSkillID, ComboSkillSubType subType, Image icon, Text txt)
        {
            string strIcon = SkillUIPath + "UIMain_icon_skill_empty";
            string strName = "";
            // The name is fully qualified because both imported namespaces contain a SkillHash.
            // This call checks the role's class against the colour.
            if ( Lannono.Logic.Culture.SkillHash.CheckComboSkillSubType(Helper.MainRole.RoleInfo.classes, (int)subType) == true )
            {
                // The icon sits at bg/skillX/mask/icon, so two parents up is bg/skillX, where the
                // iconLock child is found and hidden.
                icon.transform.parent.parent.Find("iconLock").gameObject.SetActive(false);
                var skillData = Lannono.DataMgr.Wrapper.SkillHash.GetUnit(nSkillID, false);
                // A null result is treated as an unassigned slot: the empty icon stays and the
                // not-configured text is shown.
                if ( skillData == null )
                {
                    strName = Language.GetStr("ui_skill_notconfig");
                }
                else
                {
                    strIcon = SkillIconPath + skillData.icon_path;
                    strName = Language.GetStr(skillData.name);
                }
            }
            else
            {
                strName = Language.GetStr("ui_skill_joblimit");
                icon.transform.parent.parent.Find("iconLock").gameObject.SetActive(true);
            }
            
            txt.text = strName;
            // The sprite is loaded on every draw, including the empty-slot sprite.
            icon.sprite = ResourceMgr.LoadSprite(strIcon);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Unregisters with the same event id, handler and last argument used in Start, so the
            // dispatcher stops calling this widget after it is destroyed.
            EvtDispatcher.Remove((int)Logic.EvtType.ChangeSkillSlot, OnChangeSkillSlot, 0);
        }
    }
}
