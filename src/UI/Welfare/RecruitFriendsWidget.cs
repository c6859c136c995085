/*
 * A recruit-friends panel. Awake sets the static labels and caches the input, the buttons and the
 * reward fields. Start wires the four buttons and then calls Init. Init fills the reward line with
 * fixed values and puts a WelfareGift prefab instance under the scroll content.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Welfare
{
    public class RecruitFriendsWidget : Widget<RecruitFriendsWidget>
    {
        private Button _tip;
        private InputField _input;
        private Button _bindBtn;

        private Text _myId;
        private Button _recruit;//招募
        private Button _check;//查看

        private Text _get;
        private Image _icon1;
        private Image _icon2;
        private Text _num1;
        private Text _num2;

        public override void Awake()
        {
            // The literal texts are passed to Language.GetStr as lookup keys.
            Utils.FindComponent<Text>(transform, "bg/top/friendid").text =
                Language.GetStr("好友邀请码");
            Utils.FindComponent<Text>(transform, "bg/top/friendid/btn/text").text =
                Language.GetStr("绑 定");
            Utils.FindComponent<Text>(transform, "bg/top/myid").text =
                Language.GetStr("我的激活码：");
            Utils.FindComponent<Text>(transform, "bg/top/myid/btn/text").text =
                Language.GetStr("招 募");
            Utils.FindComponent<Text>(transform, "bg/top/myfriend").text =
                Language.GetStr("我招募的好友：");
            Utils.FindComponent<Text>(transform, "bg/top/myfriend/btn/text").text =
                Language.GetStr("查 看");

            this._tip = Utils.FindComponent<Button>(transform, "bg/top/tip");
            this._input = Utils.FindComponent<InputField>(transform, "bg/top/friendid/input");
            this._bindBtn = Utils.FindComponent<Button>(transform, "bg/top/friendid/btn");
            this._myId = Utils.FindComponent<Text>(transform, "bg/top/myid/id");
            this._recruit = Utils.FindComponent<Button>(transform, "bg/top/myid/btn");
            this._check = Utils.FindComponent<Button>(transform, "bg/top/myfriend/btn");

            this._get = Utils.FindComponent<Text>(transform, "bg/top/get");
            this._icon1 = Utils.FindComponent<Image>(transform, "bg/top/get/one/icon");
            this._icon2 = Utils.FindComponent<Image>(transform, "bg/top/get/two/icon");
            this._num1 = Utils.FindComponent<Text>(transform, "bg/top/get/one/num");
            this._num2 = Utils.FindComponent<Text>(transform, "bg/top/get/two/num");
        }

        public override void Start()
        {
            base.Start();

            // Listeners are added in Start, after Awake has cached the buttons.
            this._tip.onClick.AddListener(OnClickTip);
            this._bindBtn.onClick.AddListener(OnClickBind);
            this._recruit.onClick.AddListener(OnClickRecruit);
            this._check.onClick.AddListener(OnClickCheck);

            Init();
        }

        /// <summary>
        /// Each call creates another WelfareGift instance under the content; nothing is removed
        /// first.
        /// </summary>
        public void Init()
        {
            // The reward line is filled with a fixed level of 30.
            SetGetInfo(30);

            var tempObj = transform.Find("bg/scroll/content");

            var tempCurDayGo = ResourceMgr.CreateObj<GameObject>("Prefabs/UI/Welfare/WelfareGift");

            Utils.SetParent(tempObj, tempCurDayGo.transform);
        }

        void SetGetInfo(int lv)
        {
            // The level is put into the key before lookup, so a level of 30 gives a key that
            // contains 30.
            this._get.text = Language.GetStr(string.Format("小于{0}级可领取",lv));
            this._icon1.sprite = ResourceMgr.LoadSprite("Social/Rank/rank_01");
            this._icon2.sprite = ResourceMgr.LoadSprite("Social/Rank/rank_01");
            // Both reward counts are the fixed value 100, shown with the same rank sprite.
            this._num1.text = 100.ToString();
            this._num2.text = 100.ToString();
        }

        void OnClickTip()
        {

        }

        void OnClickBind()
        {

        }
        void OnClickRecruit()
        {

        }
        void OnClickCheck()
        {

        }
    }
}
