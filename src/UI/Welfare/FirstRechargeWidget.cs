/*
 * Builds the first-recharge welfare panel. Awake fills the static labels from language keys,
 * caches the controls and asks the welfare module for recharge info. Start then wires the buttons
 * and fills the reward grid from the daily welfare entry at the first-recharge tier. Each prize
 * becomes an award grid item under the grid content, and a gift-currency prize also sets the
 * extra-reward icon. The left and right buttons scroll that content one cell at a time with a
 * tween. The recharge button starts the recharge and dispatches an extra-reward event.
 */
using System.Collections.Generic;
using DG.Tweening;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using UnityEngine;
using UnityEngine.UI;
using Utils = Lannono.UI.Base.Utils;

namespace Lannono.UI.Welfare
{
    public class FirstRechargeWidget : Widget<FirstRechargeWidget>
    {
        private Text _giveText;               //获赠的文字
        private Image _extraType;        //额外赠送的东西
        private Button _rechargeBtn;

        private Button _left;
        private Button _right;
        private GridLayoutGroup _content;       //item容器
        private GameObject _item;

        //首冲档位
        public enum RechargeType
        {
            /// <summary>
            /// Used as the second key when looking up the daily welfare data, so its value must
            /// match that table's tier id.
            /// </summary>
            RT_FirstRecharge    =   1,          //首冲
        }

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            // Command ids added here are collected by the base class through this override.
            registerCmds.AddRange(new List<int>()
            {
                3161  //首冲信息查询返回
            });
        }

        public override void Awake()
        {
            UI.Base.Utils.FindComponent<Text>(transform, "bg/title/image2/text").text =
             Hades.DataMgr.Wrapper.Language.GetStr("ui_welfare_firstrecharge_anyamount");
            UI.Base.Utils.FindComponent<Text>(transform, "bg/title/image3/text1").text =
             Hades.DataMgr.Wrapper.Language.GetStr("ui_welfare_firstrecharge_give");
            UI.Base.Utils.FindComponent<Text>(transform, "bg/recharge/bg/title").text =
             Hades.DataMgr.Wrapper.Language.GetStr("ui_welfare_firstrecharge_tips");
            UI.Base.Utils.FindComponent<Text>(transform, "bg/recharge/bg/btn/text").text =
             Hades.DataMgr.Wrapper.Language.GetStr("ui_welfare_firstrecharge_gotorecharge");
            UI.Base.Utils.FindComponent<Text>(transform, "bg/recharge/bg/extra/text").text =
             Hades.DataMgr.Wrapper.Language.GetStr("ui_welfare_firstrecharge_extragain");

            _giveText = Utils.FindComponent<Text>(transform, "bg/title/image3/text2");
            _giveText.text = Language.GetStr("ui_welfare_firstrecharge_gift");
            _extraType = Utils.FindComponent<Image>(transform, "bg/recharge/bg/extra/currency");
            _rechargeBtn = Utils.FindComponent<Button>(transform, "bg/recharge/bg/btn");
            _left = Utils.FindComponent<Button>(transform, "bg/recharge/bg/left");
            _right = Utils.FindComponent<Button>(transform, "bg/recharge/bg/right");
            _content = Utils.FindComponent<GridLayoutGroup>(transform, "bg/recharge/bg/scroll/content");

            // The info request is sent once per Awake, after every control lookup above is done.
            MainRole.Welfare.GetRechargeInfoReq();
        }

        public override void Start()
        {
            base.Start();
            _rechargeBtn.onClick.AddListener(OnClickRecharge);
            _left.onClick.AddListener(() => { OnClickLR(true); });
            _right.onClick.AddListener(() => { OnClickLR(false); });
            // AddItem runs in Start, after the listeners are attached, and relies on _extraType
            // and _content having been found in Awake.
            AddItem();
        }

        private void AddItem()
        {
            WelfareData welfareData = Hades.DataMgr.Wrapper.WelfareDaily.GetWelfareData((int)WelfareType.Daily, (int)RechargeType.RT_FirstRecharge);
            // If prizes is empty, the grid stays empty and the extra icon keeps its prefab sprite.
            for (int i = 0; i < welfareData.prizes.Count; i++)
            {
                Proto.Com.TypeParamVal typeParamVal = welfareData.prizes[i];
                // Only a currency prize of type gift changes the icon, and with several such
                // prizes the last one wins. Every prize, matching or not, still gets a grid item
                // below.
                if (typeParamVal.type == (int)WelfarePrizeType.Currency && typeParamVal.param == (int)CurrencyType.CT_GIFT)
                {
                    _extraType.sprite = UI.Base.Utils.GetItemIconByDataId(typeParamVal.param);
                }
                AwardItemGrid item = AwardItemGrid.CreateAwardItemGrid(typeParamVal);
                // The bind flag comes from the welfare entry, so every item in the grid shares it.
                item.IsBind = welfareData.is_bind;
                UI.Base.Utils.SetParent(_content.transform, item.transform);
            }
        }

        void OnClickRecharge()
        {
            MainRole.Welfare.FirstRecharge();
            // The event is dispatched right after the recharge call, with null data and without
            // waiting for any reply.
            Lannono.Base.EvtDispatcher.Dispatch((int)Logic.EvtType.WelfareExtraRes, null);
        }

        void OnClickLR(bool left)
        {
            // DOComplete finishes any running tween first, so the next move starts from the end of
            // the previous one and quick clicks stay on whole-cell steps.
            _content.transform.DOComplete();
            // The step is one cell plus spacing. For example, a 100-wide cell with 10 spacing
            // moves the content +110 for left and -110 for right over 0.2 seconds. No limit on the
            // position is applied here.
            _content.transform.DOLocalMoveX(_content.transform.localPosition.x + (left ? 1 : -1) * (_content.cellSize.x + _content.spacing.x), 0.2f);
        }
    }
}
