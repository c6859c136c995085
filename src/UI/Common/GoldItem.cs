/*
 * Currency display with a shortcut button. Type sets the currency and its icon, and Value shows
 * the amount in short form. The add button opens a purchase path chosen by currency. Awake must
 * run before Type or Value is set, since both setters write to components found there.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;
using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI.Common
{
    public class GoldItem : HotFixBase
    {
        private int _type;
        public int Type
        {
            get { return _type; }
            set
            {
                _type = value;
                _goldIcon.sprite = Utils.GetItemIconByDataId(_type);
            }
        }
        private long _value;
        public long Value
        {
            get { return _value; }
            set
            {
                // Only a changed value is redrawn. Since _value starts at 0 and Awake writes "0",
                // assigning 0 first leaves that text as it is.
                if(_value != value)
                {
                    _value = value;
                    _goldNum.text = Utils.GetShortCoinStr(_value);
                }
                
            }
        }

        private Image _goldIcon;
        private Button _getGoldBtn;
        private Text _goldNum;

        public override void Awake()
        {
            _goldIcon = Utils.FindComponent<Image>(this.transform, "icon");
            _getGoldBtn = Utils.FindComponent<Button>(this.transform, "add");
            _goldNum = Utils.FindComponent<Text>(this.transform, "text");
            _goldNum.text = "0";
          
            _getGoldBtn.onClick.AddListener(OnGetGoldCliced);
        }

        private void OnGetGoldCliced()
        {
            // Type is read as a MoneyType; types with empty or missing branches do nothing here.
            MoneyType moneyType = (MoneyType)_type;
            switch (moneyType)
            {
                case MoneyType.MtDiamondBind:
                    //充值界面
                    var data = MiscHash.GetUnit("recharge_"+ Type.ToString().ToLower() + "_shop_id", false);
                    if (data!=null)
                    {
                        ShopTopWidget.CreateTopAndWidget<Lannono.UI.Trade.ShopTabWidget>("ui_text_shop", "").Init(data.value);
                    }
                    break;
                case MoneyType.MtGold:
                    // QuickBuy is dispatched with a long id of 0.
                    long id = 0;
                    EvtDispatcher.Dispatch((int)EvtType.QuickBuy, id);
                    break;
                case MoneyType.MtBind:
                    break;
                case MoneyType.MtCoupon:
                    break;
                case MoneyType.MtHornour:
                    break;
            }

            Debug.Log("TODO:主界面点券按钮点击弹出充值界面");
        }
    }
}
