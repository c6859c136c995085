/*
 * Decides what a role unit's overhead label shows: its name, its name color, and whether a team
 * flag sprite replaces the name text. The choice depends on the main role's current playing
 * category and the unit's group color. GetColor and the CHANGE_NAME_FLAGE event both lead into
 * OnChangeFlage. That method either shows the flag through ChangeFlag or shows the name labels
 * through ShowExName. When the labels are shown, an honor title is taken from match experience,
 * and a guild name is taken from cached social info or requested. The reply to that request
 * arrives through the SOCIAL_INFO_GET_RSP handler, which is registered in OnStart and removed in
 * OnDestroy.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Social;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using UnityEngine;
using FM = Lannono.Proto.FM;
using EvtType = Lannono.Logic.EvtType;

namespace Lannono.View.Fight
{
    public class RoleFlag : UnitFlag
    {
        /// <summary>
        /// Team flag icon, shown in place of the name labels whenever ShowNameImage(true) is
        /// called.
        /// </summary>
        private SpriteRenderer _flagImage;
        /// <summary>
        /// Remembers whether the name labels are visible, so that a social info reply arriving
        /// later only reveals the guild label when the other labels are showing.
        /// </summary>
        private bool _showExName = false;
        protected override void OnAwake()
        {
            _flagImage = transform.Find("UnitFlag/Image").GetComponent<SpriteRenderer>();
            EvtDispatcher.Register(EvtType.CHANGE_NAME_FLAGE, OnChangeFlage);
        }

        protected override void OnStart()
        {
            // Registered with this unit's logic entity id as the extra argument; OnDestroy removes
            // it with the same id.
            EvtDispatcher.Register(EvtType.SOCIAL_INFO_GET_RSP, ShowSocialInfo, _unit.LogicEntity.Id);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove(EvtType.CHANGE_NAME_FLAGE, OnChangeFlage);
            EvtDispatcher.Remove(EvtType.SOCIAL_INFO_GET_RSP, ShowSocialInfo, _unit.LogicEntity.Id);
        }

        protected override string GetName()
        {
            // During an ice pit playing, every role other than the main role gets the same
            // localized name instead of its own.
            if (Helper.MainRole.Playing.InPlaying && _unit.LogicEntity.Id != Helper.MainRole.Id)
            {
                FM.PlayingData playingData = Helper.MainRole.Playing.GetPlayingData();
                if (playingData != null && playingData.category == (int)DataMgr.PlayingCategory.PC_ICEPIT)
                {
                    return Language.GetStr("ui_role_name_IceLand");
                }
            }

            return base.GetName();
        }

        protected override string GetColor()
        {
            string nameColor = Language.GetStr("ui_role_name_white");
            GroupColor groupColor = (GroupColor)_unit.FightUnit.GroupColor;

            // The kill-mode marker appears only for GC_KILL. It is moved left by _nameCount on x
            // while keeping its y and z; for example, a _nameCount of 3 places it at x = -3.
            _killMode.gameObject.SetActive(groupColor == GroupColor.GC_KILL);
            Vector3 offsetX = Vector3.left * _nameCount;
            Vector3 pos = new Vector3(offsetX.x, _killMode.localPosition.y, _killMode.localPosition.z);
            _killMode.localPosition = pos;

            // Right-side and kill group colors both use the red name string; every other group
            // keeps white.
            if (groupColor == GroupColor.GC_RIGHT || groupColor == GroupColor.GC_KILL)
            {
                nameColor = Language.GetStr("ui_role_name_red");
            }

            // Re-evaluates flag versus label visibility each time the color is refreshed; the
            // argument is null because the handler ignores it.
            OnChangeFlage(null);
            return nameColor;
        }

        private void OnChangeFlage(object obj)
        {
            string left = "";
            string right = "";
            GroupColor leftColor = GroupColor.GC_BLUE;
            GroupColor rightColor = GroupColor.GC_PURPLE;
            GroupColor groupColor = (GroupColor)_unit.FightUnit.GroupColor;

            if (Helper.MainRole.Playing.InPlaying)
            {
                FM.PlayingData playingData = Helper.MainRole.Playing.GetPlayingData();
                if (playingData != null)
                {
                    // The listed categories break out and fall through to the group color check
                    // below. GC survival always shows the blue/purple flag. Ice pit hides the
                    // labels of other roles without touching the flag, and lets the main role fall
                    // through.
                    switch ((PlayingCategory)playingData.category)
                    {
                        case PlayingCategory.PC_DSTEAMMATCH:
                        case PlayingCategory.PC_LEAGUE_PVE_TRIAL:
                        case PlayingCategory.PC_PARTY_EASTER_EGG:
                        case PlayingCategory.PC_EIGHTQUEENS:
                        case PlayingCategory.PC_THIEF:
                        case PlayingCategory.PC_GROUP_PVE_TRIAL:
                        case PlayingCategory.PC_INTEGRAL_PK:
                        case PlayingCategory.PC_CROSS3V3PK:
                            break;
                        case PlayingCategory.PC_GCSURVIVAL:
                            left = "Playing/Icon/GCSurvivalBlue";
                            right = "Playing/Icon/GCSurvivalPurple";
                            ChangeFlag(left, right, leftColor, rightColor);
                            return;
                        case PlayingCategory.PC_ICEPIT:
                            if (_unit.LogicEntity.Id != Helper.MainRole.Id)
                            {
                                ShowExName(false);
                                return;
                            }
                            break;
                    }
                }
            }

            // Right-angle and trigonometric group colors get the dark/light flag icons in any
            // category that reaches this point.
            if (groupColor == GroupColor.GC_RIGHTANGLE || groupColor == GroupColor.GC_TRIGONOMETRICFUNCTION)
            {
                leftColor = GroupColor.GC_RIGHTANGLE;
                rightColor = GroupColor.GC_TRIGONOMETRICFUNCTION;

                left = "Playing/Icon/ACDark";
                right = "Playing/Icon/ACLight";
                ChangeFlag(left, right, leftColor, rightColor);
                return;
            }

            // No flag applies, so the flag is hidden and the name labels are shown.
            ShowNameImage(false);
        }

        private void ChangeFlag(string left, string right, GroupColor leftColor, GroupColor rightColor)
        {
            // The sprite is chosen by matching the unit's group color to leftColor or rightColor.
            // If neither matches, the previous sprite stays, but the flag is still shown and the
            // labels hidden.
            int _groupColor = _unit.FightUnit.GroupColor;
            if (_groupColor == (int)leftColor)
            {
                _flagImage.sprite = ResourceMgr.LoadSprite(left);
            }
            else if (_groupColor == (int)rightColor)
            {
                _flagImage.sprite = ResourceMgr.LoadSprite(right);
            }
            ShowNameImage(true);
        }

        private void ShowNameImage(bool show)
        {
            _flagImage.gameObject.SetActive(show);
            // The flag and the name labels are always toggled opposite to each other.
            ShowExName(!show);
        }

        private void ShowExName(bool show)
        {
            _showExName = show;

            _nameText.gameObject.SetActive(show);
            _backNameText.gameObject.SetActive(show);

            ulong logicId = _unit.LogicEntity.Id;
            // The honor title comes from the first entry, in GetUnits order, whose score is above
            // match_exp. For example, with scores 100 then 300 and a matchExp of 150, the 300
            // entry's honor is used. When matchExp is 0 or less, or no score is higher, the honor
            // labels are left as they were.
            int matchExp = _unit.LogicEntity.CltUnit.RoleInfo.match_exp;
            if (matchExp > 0)
            {
                foreach (FM.PlayingMatchingLvData data in PlayingMatchingLvHash.GetUnits())
                {
                    if (matchExp < data.score)
                    {
                        string str = Language.GetStr(data.honor);
                        _honorText.text = str;
                        _honorText.gameObject.SetActive(show);

                        // The back label gets a copy of the text colored black by SetColorBlack.
                        _backHonorText.text = SetColorBlack(str);
                        _backHonorText.gameObject.SetActive(show);

                        break;
                    }
                }
            }

            // Cached info is applied at once. Otherwise a request is sent, and the reply reaches
            // ShowSocialInfo through the handler registered in OnStart.
            SocialInfo info = SocialInfoHash.SocialInfo(logicId);
            if (info != null)
            {
                ShowSocialInfo(info);
            }
            else
            {
                SocialInfoHash.SocialInfoGetReq(logicId);
            }
        }

        /// <summary>
        /// 公会名字
        /// </summary>
        /// <param name="obj"></param>
        private void ShowSocialInfo(object obj)
        {
            SocialInfo msg = obj as SocialInfo;
            string name = msg.guild_name;
            // The guild label needs both visible name labels and a non-empty guild name; the back
            // label then copies its active state.
            _guildText.gameObject.SetActive(_showExName == true && (string.Compare(name, string.Empty) != 0));
            _guildText.text = string.Format(DataMgr.Wrapper.Language.GetStr("ui_text_color_guild_name"), name);
            _backGuildText.text = SetColorBlack(_guildText.text);
            _backGuildText.gameObject.SetActive(_guildText.gameObject.activeSelf);
        }
    }
}
