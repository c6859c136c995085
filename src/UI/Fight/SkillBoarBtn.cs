/*
 * Drives one skill-board button: the skill icon, a gray cooldown icon, and an empty or locked
 * state, plus casting on pointer release through a callback supplied by Init. Init stores the key,
 * slot position and callback, gets the id from the overridable GetSkillID and passes it to
 * ChangSkill. ChangSkill swaps the icons and then calls RefreshCD, which gives the longer of the
 * public and skill cooldowns to the SkillBoardBtnUp component. A hold reported by OnPointHold
 * shows a tips panel and disables casting until OnBtnUp runs.
 */
using System;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic.Culture;
using Lannono.Logic.Fight;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Lannono.UI.Fight
{
    public class SkillBoarBtn : CustomUI
    {
        private Image _skillPic;
        private Image _cdPic;
        private Image _lockPic;
        private Transform _empty;
        private GameObject tips;
        private GameObject _effect;
        /// <summary>
        /// Cast callback from the owning board, called with this button's key and true on release.
        /// </summary>
        private Func<InputManager.InputKeyType, bool, bool> _useSkill;
        private Text _showCD;
        private int _curSkillid;
        private int _pos;
        /// <summary>
        /// OnHold clears this and OnBtnUp sets it again; OnPointerUp casts only while it is true.
        /// </summary>
        private bool _canUseSkill = true;
        private bool _lockSkill;
        /// <summary>
        /// Protected so derived buttons can check which input they serve.
        /// </summary>
        protected InputManager.InputKeyType _key;
        private SkillBoardBtnUp _skillBoardBtnUp;

        public override void Awake()
        {
            _skillBoardBtnUp = gameObject.AddComponent<SkillBoardBtnUp>();
            // Release events from the added component go to OnPointerUp, which does the casting.
            _skillBoardBtnUp.OnMouseUp = new Action<PointerEventData>(OnPointerUp);
            _skillPic = Utils.FindComponent<Image>(transform, "mask/icon_skill");
            _cdPic = Utils.FindComponent<Image>(transform, "mask/icon_CD");
            _lockPic = Utils.FindComponent<Image>(transform, "icon_lock");
            _empty = Utils.FindComponent<Transform>(transform, "icon_empty");
            _showCD = Utils.FindComponent<Text>(transform, "countDown");
            _showCD.text = "";
            _showCD.fontSize = 30;
            gameObject.AddComponent<OnPointHold>().Init(1.5f, OnHold, OnBtnUp);
        }

        private void CreateSkillBtnEffect()
        {
            SkillData skD = Lannono.DataMgr.Wrapper.SkillHash.GetUnit(_curSkillid);
            // Type 1 skills get no effect. The effect is created once and kept, so later skill
            // changes add no duplicates.
            if (_effect == null && skD.type != 1)
            {
                UiEffectData uiE = Lannono.DataMgr.Wrapper.UiEffectHash.GetUnit("ui_skillbtn");
                _effect = Utils.ShowUIEffect(gameObject, uiE.fx_path, 0.01f);
                Utils.RectTransform(_effect.transform).localScale = Vector3.one;
                // It starts hidden, and its transform is handed to SkillBoardBtnUp through
                // SetEffect.
                _effect.SetActive(false);
                _skillBoardBtnUp.SetEffect(_effect.transform);
            }
        }
        public int GetCurSkillID()
        {
            return _curSkillid;
        }
        private void OnHold()
        {
            _canUseSkill = false;
            
                
                // With id 0 no tips appear, but casting stays disabled until release.
                if (_curSkillid != 0 )
                {
                    var skD = Lannono.DataMgr.Wrapper.SkillHash.GetUnit(_curSkillid);

                    string instruction = DataMgr.Wrapper.SkillHash.GetUnit(_curSkillid).instruction;
                    // The tips panel is instantiated once under the button's parent and reused.
                    // Later holds reactivate it and rewrite the text as the localized name, a
                    // newline, then the localized description.
                    if (tips == null)
                    {
                        tips = ResourceMgr.Instantiate("Prefabs/UI/Fight/SkillTips");
                        Utils.SetParent(transform.parent, tips.transform);
                        tips.GetComponentInChildren<Text>().text =
                      DataMgr.Wrapper.Language.GetStr(skD.name) + "\n" + DataMgr.Wrapper.Language.GetStr(instruction);
                    }
                    else
                    {
                        tips.gameObject.SetActive(true);
                    tips.GetComponentInChildren<Text>().text =
                       DataMgr.Wrapper.Language.GetStr(skD.name) + "\n" + DataMgr.Wrapper.Language.GetStr(instruction);
                    }
                }

            
        }

        private void OnBtnUp()
        {
            if (tips != null)
            {
                tips.gameObject.SetActive(false);
            }

            _canUseSkill = true;
        }


        public void Init(InputManager.InputKeyType key, int pos, Func<InputManager.InputKeyType, bool, bool> UseSkill)
        {
            _key = key;
            _useSkill = UseSkill;
            _pos = pos;
            // GetSkillID is virtual: the base reads the normal bar by _pos, and ComboSkillBtn
            // reads the combo bar by key.
            _curSkillid = GetSkillID();
            ChangSkill(_curSkillid);
        }

        protected virtual int GetSkillID()
        {
            return Helper.MainRole.NomalSkillBar.GetSkillIDByPos(_pos);
        }

        public void LockDown()
        {
            _skillPic.sprite = ResourceMgr.LoadSprite(string.Concat("Culture/Skill/UIMain_icon_skill_empty"));
            _cdPic.gameObject.SetActive(false);
            _empty.gameObject.SetActive(false);
            _lockPic.gameObject.SetActive(true);
        }

        public void ChangSkill(int skillId)
        {
            if (skillId != 0)
            {
                // 的确是解锁了但是原先却没有技能 要刷新一边 此处是解锁技能唯一通道 不做判断了
                _curSkillid = skillId;
                var skD = Lannono.DataMgr.Wrapper.SkillHash.GetUnit(_curSkillid);
                _lockSkill = false;
                if (skD.type != 1)
                {
                    CreateSkillBtnEffect();
                }
                // Icons reload only when the current sprite's name differs from icon_path; the
                // "_gray" variant serves as the cooldown overlay.
                if (!_skillPic.sprite.name.Equals(skD.icon_path))
                {
                    _skillPic.sprite = ResourceMgr.LoadSprite(string.Concat("Culture/Skill/Icon/" + skD.icon_path));
                    _cdPic.sprite = ResourceMgr.LoadSprite(string.Concat("Culture/Skill/Icon/" + skD.icon_path + "_gray"));
                    _cdPic.gameObject.SetActive(false);
                    _empty.gameObject.SetActive(false);
                }
            }
            else
            {
                // Id 0 marks the button as locked and empty. Init sets _curSkillid before this
                // call, so through Init it is 0 here too, and RefreshCD returns early.
                _lockSkill = true;
                _showCD.text = string.Empty;
                _skillPic.sprite = ResourceMgr.LoadSprite(string.Concat("Culture/Skill/UIMain_icon_skill_empty"));
                _skillBoardBtnUp.SetCD(0, true);
                _cdPic.gameObject.SetActive(false);
                _empty.gameObject.SetActive(true);
            }
            // Every call hides the lock icon that LockDown shows.
            _lockPic.gameObject.SetActive(false);
            RefreshCD();
        }

        public void RefreshCD()
        {
            if (_lockSkill || _curSkillid == 0)
                return;
            float publicCD = SkillController.GetPublicCD();
            float skillCD = SkillController.GetCD(_curSkillid);

            // Shows the longer cooldown, preferring the skill's on a tie. E.g. public 1.0 and
            // skill 3.5 sends 3.5; public 1.0 and skill 0 sends 1.0 with false; both 0 sends
            // nothing.
            if (publicCD <= skillCD && skillCD != 0)
            {
                _skillBoardBtnUp.SetCD(skillCD);
            }
            else if (publicCD != 0)
            {
                _skillBoardBtnUp.SetCD(publicCD,false);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (_curSkillid != 0 && _canUseSkill)
            {
                var comboData = DataMgr.Wrapper.SkillComboHash.GetUnit(GetCurSkillID(), false);
                // GetUnit returns null for non-combo skills; BREAK-type combo skills never cast
                // from a release.
                if(comboData != null && comboData.combo_type == (int)Proto.CS.ComboSkillSubType.SKILL_TYPE_COMBO_BREAK)
                {
                    return;
                }
                _useSkill(_key,true);
            }
        }
    }
}
