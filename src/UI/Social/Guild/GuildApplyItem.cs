/*
 * One row in the list of players applying to join the guild, built on an instantiated prefab.
 * Awake looks up the row's text, button and image children by path. If the local player's guild
 * post is PRIVATES, it hides both decision buttons; either way it links them to MemberApplyBtn.
 * Init fills the row from the social info cached for the applicant id and keeps that id. A button
 * press sends an approval or rejection request for the kept id, then removes the applicant from
 * the guild's enroll data.
 */
using UnityEngine;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.Proto.CS;
using Lannono.UI.Common;

namespace Lannono.UI.Social.Guild
{
    public class GuildApplyItem : Lannono.Base.HotFixBase
    {
        private UnityEngine.UI.Text _name;     //名称
        private UnityEngine.UI.Text _class;    //职业
        private UnityEngine.UI.Text _level;    //等级
        private UnityEngine.UI.Text _fight;    //战力
        private UnityEngine.UI.Button _btnReject;//拒绝
        private UnityEngine.UI.Button _btnAgree;//同意
        private UnityEngine.UI.Image _offLine;    //离线
        /// <summary>
        /// Applicant id. It stays at its default of 0 when Init returned early because no social
        /// info was cached.
        /// </summary>
        private ulong _enroll;

        public ulong Enroll
        {
            get { return _enroll; }
        }

        public override void Awake()
        {
            _name = Utils.FindComponent<UnityEngine.UI.Text>(transform, "Text_name");
            _class = Utils.FindComponent<UnityEngine.UI.Text>(transform, "Text_class");
            _level = Utils.FindComponent<UnityEngine.UI.Text>(transform, "Text_level");
            _fight = Utils.FindComponent<UnityEngine.UI.Text>(transform, "Text_fight");
            _btnReject = Utils.FindComponent<UnityEngine.UI.Button>(transform, "btn_reject");
            _btnAgree = Utils.FindComponent<UnityEngine.UI.Button>(transform, "btn_agree");
            _offLine = Utils.FindComponent<UnityEngine.UI.Image>(transform, "offLine");

            if (Helper.MainRole.Guild.GetMyInfo().official == (int)GuildPost.PRIVATES)
            {
                _btnReject.gameObject.SetActive(false);
                _btnAgree.gameObject.SetActive(false);
            }

            // Each lambda fixes the agree flag, so one handler serves both buttons.
            _btnReject.onClick.AddListener(() => { MemberApplyBtn(false); });
            _btnAgree.onClick.AddListener(() => { MemberApplyBtn(true); });
        }

        /// <summary>
        /// index is the row's position in the list: odd values (1, 3, 5…) show the offLine image
        /// and even values hide it.
        /// </summary>
        public void Init(ulong enroll,int index)
        {
            var enrollRole = Logic.Social.SocialInfoHash.SocialInfo(enroll);
            // With no cached social info the row keeps its prefab texts, and _enroll is not set.
            if (enrollRole == null)
                return;
            _enroll = enroll;
            _name.text = enrollRole.name;
            _class.text = Language.GetStr(Career.GetUnit(enrollRole.career).name);
            _level.text = enrollRole.level.ToString();
            _fight.text = enrollRole.fight_value.ToString();
            _offLine.gameObject.SetActive(index % 2 == 1);
        }

        private void MemberApplyBtn(bool is_agree)
        {
            if (is_agree && Helper.MainRole.Guild.GetMemberCount() < GuildHash.GetUnit(Helper.MainRole.Guild.GuildInfo.level).num)
            {
                Helper.MainRole.Guild.SetGuildApprovalReq(_enroll, is_agree);
            }
            else
            {
                Helper.MainRole.Guild.SetGuildApprovalReq(_enroll, is_agree);
            }
            
            // The applicant is dropped from local data straight after the request is sent, without
            // waiting for a reply.
            Helper.MainRole.Guild.RemoveEnrollRole(_enroll);
        }
    }
}
