/*
 * Guild overview panel. The left side shows the guild's name, level, id, chairman, member count,
 * notice and funds; the right side shows the player's own name, level, class, office and
 * contributions. Awake wires the components and buttons once. OnEnable refreshes, redrawing
 * everything from MainRole.Guild.GuildInfo and GetMyInfo, and the redraw is skipped while
 * GuildInfo is null. The notice field stays read-only until the chairman presses edit, and
 * finishing an edit publishes it unless it contains sensitive words. The leave button asks for
 * confirmation, sends the leave request and closes the panel.
 */
using Lannono.UI.Common;
using Lannono.UI.Base;
using Lannono.Proto.FM;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Social.Guild
{
    /// <summary>
    /// 公会类
    /// </summary>
    public class GuildPanelWidget : Base.Widget<GuildPanelWidget>
    {
        Text _title;            // 公会名
        Text _level;            // 公会等级
        Text _number;           // 公会ID
        Text _leader;           // 会长名字
        Text _member;           // 公会成员数量(已有人数/公会最大人数)
        Text _roleName;         // 玩家名字
        Text _roleLevel;        // 玩家等级
        Text _roleClass;        // 玩家职业
        Text _roleOffice;       // 玩家在公会里的官职名称
        Text _roleCurContribute;// 玩家当前贡献
        Text _roleContribute;   // 玩家总贡献值
        Text _roleWeekContribute;//玩家本周贡献值

        Button _btnEdit;        // 编辑公告
        Button _btnLeave;       // 离开公会按钮
        InputField _speechInput;// 公会宣言
        Slider _cashSlider;     // 资金滑条
        Text _fundValue;        // 资金数量
        Text _maintainValue;    // 资金维护金额
        Text _awardValue;       // 工资金额

        public override void Awake()
        {
            // 获取公会相关组件
            _title = Utils.FindComponent<Text>(transform, "bg_left/Text_title");
            _level = Utils.FindComponent<Text>(transform, "bg_left/Text_level/Value");
            _number = Utils.FindComponent<Text>(transform, "bg_left/Text_number/Value");
            _leader = Utils.FindComponent<Text>(transform, "bg_left/Text_leader/Value");
            _member = Utils.FindComponent<Text>(transform, "bg_left/Text_member/Value");

            // 获取资金相关组件
            _fundValue = Utils.FindComponent<Text>(transform, "bg_left/Money/title/Value");
            _maintainValue = Utils.FindComponent<Text>(transform, "bg_left/Money/Text_use/Value");
            _awardValue = Utils.FindComponent<Text>(transform, "bg_left/Money/Text_worth/Value");

            // 获取编辑按钮
            _btnEdit = Utils.FindComponent<Button>(transform, "bg_left/btn_edit");
            // 获取宣言输入框
            _speechInput = Utils.FindComponent<InputField>(transform, "bg_left/InputField");
            // 获取资金滑条
            _cashSlider = Utils.FindComponent<Slider>(transform, "bg_left/Money/Slider");
            
            // 获取玩家相关组件
            _roleName = Utils.FindComponent<Text>(transform, "bg_right/Text_name/Value");
            _roleLevel = Utils.FindComponent<Text>(transform, "bg_right/Text_level/Value");
            _roleClass = Utils.FindComponent<Text>(transform, "bg_right/Text_class/Value");
            _roleOffice = Utils.FindComponent<Text>(transform, "bg_right/Text_work/Value");
            _roleCurContribute = Utils.FindComponent<Text>(transform, "bg_right/Text_cur_gongxian/Value");
            _roleContribute = Utils.FindComponent<Text>(transform, "bg_right/Text_total_gongxian/Value");
            _roleWeekContribute = Utils.FindComponent<Text>(transform, "bg_right/Text_week_gongxian/Value");

            // 获取离开公会按钮
            _btnLeave = Utils.FindComponent<Button>(transform, "bg_right/btn_leave");

            // Read-only with the mobile keyboard hidden is the resting state; OnEditClick unlocks
            // it, and OnInputEnd locks it again after publishing.
            _speechInput.readOnly = true;
            _speechInput.shouldHideMobileInput = true;
            
            // 编辑按钮点击事件
            _btnEdit.onClick.AddListener(OnEditClick);
            // onEndEdit passes the final text, so a notice is published once per edit rather than
            // on every keystroke.
            _speechInput.onEndEdit.AddListener(OnInputEnd);
            _btnLeave.onClick.AddListener(OnLeave);
        }

        /// <summary>
        /// 窗口可见后，刷新数据
        /// </summary>
        public override void OnEnable()
        {
            OnRefresh();
        }

        private void OnUIRefresh(object obj)
        {
            if (IsActive)
            {
                OnRefresh();
            }
        }

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>()
            {
                (int)CommandDef.CMD_GUILD_EXPEL_REFUSE_NTF,
                (int)CommandDef.CMD_GUILD_KICKOFF_R,
                (int)CommandDef.CMD_GUILD_PUBLISH_R,
                (int)CommandDef.CMD_GUILD_INFO_NTF,
                (int)Cmd.S2CGetGuildION,
            });
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        protected override void OnRefresh()
        {
            // With no guild info yet, every text keeps what it last showed.
            if(MainRole.Guild.GuildInfo != null)
            {
                SetGuildInfo(MainRole.Guild.GuildInfo);
            }
        }
        /// <summary>
        /// 设置公会信息
        /// </summary>
        /// <param name="_guildInfo"></param>
        private void SetGuildInfo(Proto.Com.GuildInfo _guildInfo)
        {
            _title.text = _guildInfo.name;
            _level.text = _guildInfo.level.ToString() + Lannono.DataMgr.Wrapper.Language.GetStr("ui_text_level");
            _leader.text = _guildInfo.chair_man;
            _number.text = _guildInfo.id.ToString();
            // 公会最大成员
            _member.text = MainRole.Guild.GetMemberCount().ToString() + "/"
                + Lannono.DataMgr.Wrapper.GuildHash.GetUnit(_guildInfo.level).num.ToString();

            _speechInput.text = _guildInfo.notice;
            // An empty notice is replaced by a prompt text, so the field never shows blank and an
            // edit starts from that prompt.
            if(_speechInput.text == "")
            {
                _speechInput.text = Lannono.DataMgr.Wrapper.Language.GetStr("ui_guild_speech");
            }
            // 显示主角的公会信息
            _roleName.text = Helper.MainRole.RoleInfo.name;
            _roleLevel.text = Helper.MainRole.RoleInfo.level.ToString();
            // 公会的职位
            if(MainRole.Guild.GetMyInfo() != null)
            {
                _roleOffice.text = Lannono.DataMgr.Wrapper.Language.GetStr("ui_guild_off_" + MainRole.Guild.GetMyInfo().official);
                int id = Helper.MainRole.RoleInfo.classes;
                _roleClass.text = Lannono.DataMgr.Wrapper.Language.GetStr(Lannono.DataMgr.Wrapper.Career.GetUnit(id).name);
                // Current contribution comes from the role's always-present data, while total and
                // weekly contribution come from the guild member entry.
                _roleCurContribute.text = MainRole.RoleAlways.RoleInfoAlways.cur_contribution.ToString();
                _roleContribute.text = MainRole.Guild.GetMyInfo().total_contribution.ToString();
                _roleWeekContribute.text = MainRole.Guild.GetMyInfo().week_contribution.ToString();
            }

            // 资金信息显示
            int money_levels = _guildInfo.build_levels[(int)AttrDefine.GUILD_BUILD_META.GUILD_BUILD_HQ];
            int max_money = Lannono.DataMgr.Wrapper.GuildHash.GetUnit(money_levels).max_money;
            _cashSlider.value = (float)_guildInfo.money / (float)max_money;
            _fundValue.text = _guildInfo.money.ToString() + "/" + max_money.ToString();

            // Unlike the fund cap, the maintenance cost is looked up by guild level.
            int maintain_money = Lannono.DataMgr.Wrapper.GuildHash.GetUnit(_guildInfo.level).maintain_money;
            _maintainValue.text = maintain_money.ToString();

            _awardValue.text = "0";
            
        }
        /// <summary>
        /// 编辑点击以后 输入框可以输入
        /// </summary>
        private void OnEditClick()
        {
            // Only the chairman can unlock, and only from the locked state, so a second click
            // while editing does nothing.
            if(MainRole.Guild.GetMyInfo().official == (int)Proto.FM.AttrDefine.GUILD_OFFICE.CHAIRMAN && _speechInput.readOnly == true)
            {
                _speechInput.readOnly = false;
                _speechInput.shouldHideMobileInput = false;
                _speechInput.ActivateInputField();
            }
        }
        /// <summary>
        /// 修改宣言以后
        /// </summary>
        /// <param name="_str"></param>
        private void OnInputEnd(string _str)
        {
            // On sensitive words the handler returns early: the field stays editable with the
            // typed text, and nothing is published.
            if (Utils.HaveSensitiveWords(_speechInput,false))
            {
                return;
            }
            MainRole.Guild.GuildNoticePublish(_str);
            _speechInput.readOnly = true;
            _speechInput.shouldHideMobileInput = true;
        }
        private void OnHelp1Clicked()
        {
            MiniTextTipsWidget.Open(string.Format(Lannono.DataMgr.Wrapper.Language.GetStr("ui_guild_help1"), 
                MainRole.Guild.GuildInfo.chair_man,
                MainRole.Guild.GetMemberCount()), "提示");
        }
        private void OnHelp2Clicked()
        {
            MiniTextTipsWidget.Open(Lannono.DataMgr.Wrapper.Language.GetStr("ui_guild_help2"),"提示");
        }
        private void OnHelp3Clicked()
        {
            MiniTextTipsWidget.Open(Lannono.DataMgr.Wrapper.Language.GetStr("ui_guild_help3"), "提示");
        }

        private void OnLeave()
        {
            // Once the player confirms, the leave request is sent and the panel popped right away,
            // without waiting for the server's reply; declining does nothing.
            MessageBox.Open(Lannono.DataMgr.Wrapper.Language.GetStr("ui_guild_leavetip"), (b) =>
            {
                if (b)
                {
                    MainRole.Guild.LeaveGuildReq();
                    PopLayout();
                }
            });
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
