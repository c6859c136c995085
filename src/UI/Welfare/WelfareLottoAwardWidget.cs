/*
 * A lottery result popup. Its retry and close buttons stay disabled until all expected prizes have
 * been added. Init stores the lottery type, sets the retry label (the single-draw text for LT_One,
 * the five-draw text otherwise), and wires both buttons. Each AddItem adds one prize grid and
 * enables the buttons once the number of grids equals the type's numeric value. Retry sends a new
 * lottery request of the same type and closes the popup.
 */
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto;
using Lannono.Proto.FM;

namespace Lannono.UI.Welfare
{
    public class WelfareLottoAwardWidget : Widget<WelfareLottoAwardWidget>
    {
        private Transform _items;
        private Transform _btns;
        private LottoType _lottoType;
        private Text _luckyAgain;
        private Button _luckyAgainBtn;
        private Button _close;

        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>
            {
                (int)CsCmdTag.TAG_DAILY_LOTTO_RES,
            });
        }

        public override void Awake()
        {
            _items = transform.Find("things/items");
            _btns = transform.Find("things/btns");
            _luckyAgain = Utils.FindComponent<Text>(transform, "things/btns/BlueButton/Text");
            _close = Utils.FindComponent<Button>(transform, "things/close");
            _luckyAgainBtn = Utils.FindComponent<Button>(transform, "things/btns/BlueButton");
            // Both buttons start disabled so the popup cannot be closed or retried while prizes
            // are still being added.
            _luckyAgainBtn.enabled = false;
            _close.enabled = false;
        }

        protected virtual void SetTitle()
        {
            Utils.FindComponent<Text>(transform, "things/title").text = Language.GetStr("ui_lotto_tip_title");
        }

        protected virtual string GetLuckyOnce()
        {
            return Language.GetStr("ui_lucky_once");
        }

        protected virtual string GetLuckyFive()
        {
            return Language.GetStr("ui_lucky_five");
        }

        public virtual void Init(LottoType lottoType)
        {
            _lottoType = lottoType;

            if (_lottoType == LottoType.LT_One)
            {
                _luckyAgain.text = GetLuckyOnce();
            }
            else
            {
                _luckyAgain.text = GetLuckyFive();
            }
            // Listeners are added on each Init call, so Init is expected once per popup.
            _luckyAgainBtn.onClick.AddListener(LuckyAgainClick);
            _close.onClick.AddListener(DestroyMyself);
        }

        public LottoType GetLottoType()
        {
            return _lottoType;
        }

        protected virtual void LuckyAgainClick()
        {
            // Requests the same draw type again, then closes this popup.
            MainRole.Welfare.DailyActLottoReq((int)_lottoType);
            DestroyMyself();
        }

        public virtual void AddItem(LottoData lottoData)
        {
            var g = AwardItemGrid.CreateAwardItemGrid(lottoData.item, "Culture/Item/BagGridWidget");
            g.IsBind = lottoData.is_bind;
            Utils.SetParent(_items, g.transform);
            // The enum's numeric value is the expected prize count. For example, a type with value
            // 5 enables the buttons when the fifth grid is added.
            if (_items.childCount == (int)_lottoType)
            {
                _luckyAgainBtn.enabled = true;
                _close.enabled = true;
            }
        }
    }
}
