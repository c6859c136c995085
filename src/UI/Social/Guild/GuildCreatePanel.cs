/*
 * Panel for creating a guild. Awake shows the configured level requirement and the creation cost
 * with the guild money icon, colouring red whichever one the player falls short of. Accept checks
 * the entered name and passes it to MainRole.Guild.CreatGuildReq. Back only deactivates the panel,
 * so GuildListWidget can show the same object again.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.UI;


namespace Lannono.UI.Social.Guild
{
    public class GuildCreatePanel : Widget<GuildCreatePanel>
    {
        /// <summary>
        /// One item id serves both for the cost icon and for reading how much of that currency the
        /// player holds.
        /// </summary>
        private const int GuildMoneyItemId = 4;

        private Text _consume;
        private Text _level;
        private InputField _input;
        private Text _need;
        private Button _acceptBtn;
        private Button _backBtn;
        private Image _moneyIcon;
        public override void Awake()
        {
            _input =
                Utils.FindComponent<InputField>(transform, 
                    "bg/InputField");
            _need   = Utils.FindComponent<Text>(transform,   "bg/Text_need/Text_value");
            _acceptBtn   = Utils.FindComponent<Button>(transform,   "bg/Btn_accept");
            _backBtn   = Utils.FindComponent<Button>(transform,   "bg/Btn_exit");
            _consume = Utils.FindComponent<Text>(transform,  "bg/Text_need/Text_value");
            _level = Utils.FindComponent<Text>(transform,   "bg/Text_level/Text_value");
            _moneyIcon = Utils.FindComponent<Image>(transform, "bg/Text_need/icon");

            _acceptBtn.onClick.AddListener(OnAcceptClicked);
            _backBtn.onClick.AddListener(OnBackClicked);
            _level.text = MiscHash.GetUnit("guildLevelLimit").value.ToString();
            _moneyIcon.sprite = Utils.GetItemIconByDataId(GuildMoneyItemId);
            _consume.text = MiscHash.GetUnit("createGuildConsume").value.ToString();
            // The cost turns red when it exceeds the player's holding of item 4.
            if (MiscHash.GetUnit("createGuildConsume").value >  Utils.GetCurrencyByType(GuildMoneyItemId))
            {
                _consume.color = Color.red;
            }
            // The level requirement turns red when the role's level is below it.
            if (MiscHash.GetUnit("guildLevelLimit").value > MainRole.RoleInfo.level)
            {
                _level.color = Color.red;
            }
        }

        private void OnAcceptClicked()
        {
            // A name with blocked words stops here without sending anything.
            if (Utils.HaveSensitiveWords(_input, false))
            {
                return;
            }
            // Trimming only decides whether the name is blank; the untrimmed text is what gets
            // sent, and a blank or all-space name shows the illegal-name prompt instead.
            if (!string.IsNullOrEmpty(_input.text.Trim()))
            {
                MainRole.Guild.CreatGuildReq(_input.text);
                return;
            }
            PromptBoxMgr.Open(Language.GetStr("ui_guild_illegalname"),1);
        }

        private void OnBackClicked()
        {
            gameObject.SetActive(false);
        }
    }
}
