/*
 * Generic buy dialog for a market listing. Awake adds an up/down counter under the widget, and
 * Start fills the inherited captions and binds the counter's buttons and text field. Every
 * quantity change sets _buyCount, then runs ShowNum and CreateMoneyThird to redraw the cost. The
 * function button sends that quantity in a buy request and closes the dialog.
 */
using Lannono.Base;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.UI;
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Trade
{
    public class BuyGoodsActWidget<T> : GoodsActWidget<T> where T : GoodsActWidget<T>, new()
    {
        /// <summary>
        /// Selected quantity; ShowNum turns it into the total price and the counter text.
        /// </summary>
        private int _buyCount;

        private InputField _showBuyCount;
        private Button _left;
        private Button _right;
        private Button _max;
        private MoneyCostWidget _mcw;

        public override void Awake()
        {
            base.Awake();

            var goPower = ResourceMgr.Instantiate("Prefabs/UI/Common/UpDown");
            Utils.SetParent(transform, goPower.transform);
            Utils.RectTransform(goPower.transform).anchoredPosition = new Vector2(76f, 16f);

            _showBuyCount = goPower.transform.FindComponent<InputField>("txtValue");
            // IntegerNumber lets the user type a leading minus, which is why ShowBuyNum(string)
            // handles a lone "-".
            _showBuyCount.contentType = InputField.ContentType.IntegerNumber;
            _left = goPower.transform.FindComponent<Button>("btnDec");
            _right = goPower.transform.FindComponent<Button>("btnInc");
            _max = goPower.transform.FindComponent<Button>("btnInc10");
        }

        public override void Start()
        {
            base.Start();
            _txtTitle.text = Language.GetStr("ui_buy_text_commodityinfo");
            _txtFuncCap.text = Language.GetStr("ui_buy_text_buycommodity");
            _txtFirstCap.text = Language.GetStr("ui_buy_text_buynumber");
            // The first value shows overlap_count, which every quantity setter uses as its upper
            // limit.
            _txtFirstVal.text = GoodsInfo.item_info.overlap_count.ToString();
            _txtScondCap.text = Language.GetStr("ui_buy_text_buyprice");
            _txtThirdCap.text = Language.GetStr("ui_buy_text_buytotalprice");

            ItemData itemdata = ItemHash.GetUnit(GoodsInfo.item_info.data_id);
            // Items bound on acquisition get a red centred warning text; everything else gets an
            // empty tip.
            if (itemdata != null && itemdata.bind == (int)ItemBindType.BindType_OnGet)
            {
                _txtTips.text = Language.GetStr("ui_buy_text_buybindtip");
                _txtTips.alignment = TextAnchor.MiddleCenter;
                _txtTips.color = Color.red;
                _txtTips.gameObject.SetActive(false);
            }
            else
            {
                _txtTips.text = "";
            }

            _left.onClick.AddListener(() => {
                ShowBuyNum(true);
            });
            _right.onClick.AddListener(() => {
                ShowBuyNum(false);
            });
            _max.onClick.AddListener(ShowMaxNum);
            _showBuyCount.onValueChanged.AddListener(ShowBuyNum);

            // Starts at one; ShowBuyNum("1") then caps it at overlap_count and draws the price.
            _buyCount = 1;    //  默认至少为1个
            ShowBuyNum("1");
        }

        private void ShowBuyNum(string value)
        {
            // Empty text or a lone minus, as seen mid-edit, counts as zero.
            if (string.IsNullOrEmpty(value) || value == "-")
            {
                _showBuyCount.text = "0";
                _buyCount = 0;
            }
            else
            {
                // Typed values above overlap_count are cut down to it, e.g. typing 8 for a stack
                // of 5 stores and shows 5.
                var num = int.Parse(value) < GoodsInfo.item_info.overlap_count
                    ? int.Parse(value) : GoodsInfo.item_info.overlap_count;
                _showBuyCount.text = num.ToString();
                _buyCount = num;
            }
            ShowNum();
            CreateMoneyThird();
        }

        /// <summary>
        /// Button step: left lowers the quantity by one and stops at 0; right raises it by one and
        /// stops at overlap_count.
        /// </summary>
        private void ShowBuyNum(bool left)
        {
            if (left)
            {
                if (_buyCount > 0)
                {
                    _buyCount--;
                }
            }
            else
            {
                if (_buyCount < GoodsInfo.item_info.overlap_count)
                {
                    _buyCount++;
                }
            }

            ShowNum();
            CreateMoneyThird();
        }

        private void ShowMaxNum()
        {
            _buyCount = GoodsInfo.item_info.overlap_count;     //  获取最大买的数量
            ShowNum();
            CreateMoneyThird();
        }

        private void ShowNum()
        {
            // Total is quantity times unit price, e.g. 3 × 20 = 60; a changed text here also fires
            // onValueChanged back into ShowBuyNum(string).
            _mcw.SetNeedNum(_buyCount * GoodsInfo.price.m_val);
            _showBuyCount.text = _buyCount.ToString();
        }

        protected override void CreateMoneyThird()
        {
            // The cost widget is rebuilt on each call: old children go, and a new one gets the
            // currency type and the player's balance before ShowNum sets the needed amount.
            Utils.DestroyChilds(_tfCharge);
            _mcw = Widget<MoneyCostWidget>.Create("Common/CostItemWidget");
            _mcw.DataId = GoodsInfo.price.m_type;
            _mcw.HaveNum = Utils.GetCurrencyByType(GoodsInfo.price.m_type);
            Utils.SetParent(_tfCharge, _mcw.transform);
            ShowNum();
        }

        protected override void OnClickFuncBtn()
        {
            Helper.MainRole.Market.ReqMarketBuy(GoodsInfo.item_info.id, _buyCount);
            DestroyMyself();
        }
    }


}
