/*
 * One row of the guild reward page: icon, title, optional level requirement, optional time,
 * description, optional money amount and an action button. Init fills the texts through language
 * lookups and hides each optional row when its argument keeps the default. SetBtnEvent attaches
 * the button's action.
 */
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;
using DataWrapper = Lannono.DataMgr.Wrapper;
namespace Lannono.UI.Social.Guild
{
    class GuildRewardItem : Base.Widget<GuildRewardItem>
    {

        private Image _guildIcon;
        private Image _moneyIcon;

        private Text _title;
        private Text _levelLimit;
        private Text _activeTime;
        private Text _activeContent;
        private Text _moneyNum;
        private Text _btnName;
        
        private Button _getBtn;

        public override void Awake()
        {
            _guildIcon = Utils.FindComponent<Image>(transform, "icon");
            _moneyIcon = Utils.FindComponent<Image>(transform, "Content/Text_money/icon");

            _title = Utils.FindComponent<Text>(transform, "Title/Text_title");
            _levelLimit = Utils.FindComponent<Text>(transform, "Title/Text_level");
            _activeTime = Utils.FindComponent<Text>(transform, "Content/Text_time");
            _activeContent = Utils.FindComponent<Text>(transform, "Content/Text_content");
            _moneyNum = Utils.FindComponent<Text>(transform, "Content/Text_money");
            _btnName = Utils.FindComponent<Text>(transform, "btn_get/Text");

            _getBtn = Utils.FindComponent<Button>(transform, "btn_get");
        }

        public void Init(string title, string content, string btnName,
            int lvLimit = 0, string timeLimit = "", int moneyNum = 0, int moneyType = 1)
        {
            _title.text = DataWrapper.Language.GetStr(title);
            _activeContent.text = DataWrapper.Language.GetStr(content);
            _btnName.text = DataWrapper.Language.GetStr(btnName);

            // The lookup key is the number plus "级开锁", e.g. 10 looks up "10级开锁"; the row is shown
            // only for a level above 0.
            _levelLimit.text = DataWrapper.Language.GetStr(lvLimit.ToString() + "级开锁");
            _levelLimit.gameObject.SetActive(lvLimit > 0);
            
            _activeTime.text = DataWrapper.Language.GetStr(timeLimit);
            // The time row shows only for a non-empty string and the money row only for a positive
            // amount; the money icon is the item icon for moneyType.
            _activeTime.gameObject.SetActive(timeLimit != "");

            _moneyIcon.sprite = Utils.GetItemIconByDataId(moneyType);
            _moneyNum.text = moneyNum.ToString();
            _moneyNum.gameObject.SetActive(moneyNum > 0);
        }

        public void SetBtnEvent(UnityEngine.Events.UnityAction call)
        {
            // Listeners add up, so calling this twice runs both actions on one click.
            _getBtn.onClick.AddListener(call);
        }

        public void SetNowBtn()
        {
        }
    }
}
