/*
 * Drives one side of the swap window, either the main role or the trade partner, from a Transform
 * that holds name, level, money input, item slots and a lock overlay. Init must run first: it
 * builds the slots, whose count comes from the "ftfswap_max_item" config, and wires the money
 * field. SetItem then redraws the slots and money from swap data, and Lock shows the overlay.
 * Typed money is passed out only on a panel that was given a callback.
 */
using Lannono.Logic.Social;
using Lannono.Proto.Com;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Trade
{

    class FTFSwapPanel
    {
        /// <summary>
        /// One widget per slot, created in Init; SetItem addresses them by index.
        /// </summary>
        private List<FTFSwapItemWidget> _items = new List<FTFSwapItemWidget>();
        private Transform _content;
        private Transform _lock;
        private bool _isLock;

        private Text _itemName;
        private InputField _money;
        private uint _upMoney;       //上交金额

        private Action<uint> _onMoneyChange;


        public void Init(Transform transform, ulong roleID, Action<uint> onMoneyChange = null)
        {
            _upMoney = 0;
            _content = transform.Find("items");
            _lock = transform.Find("lock");
            _lock.gameObject.SetActive(false);
            _onMoneyChange = onMoneyChange;

            Lannono.UI.Base.Utils.FindComponent<Text>(transform, "name/tips").text = Hades.DataMgr.Wrapper.Language.GetStr("ui_ftf_trade_name_tips");
            Lannono.UI.Base.Utils.FindComponent<Text>(transform, "lv/tips").text = Hades.DataMgr.Wrapper.Language.GetStr("ui_ftf_trade_lv_tips");

            SocialInfo socialInfo = SocialInfoHash.SocialInfo(roleID);
            Lannono.UI.Base.Utils.FindComponent<Text>(transform, "name").text = socialInfo.name;
            Lannono.UI.Base.Utils.FindComponent<Text>(transform, "lv").text = socialInfo.level.ToString();

            _money = Lannono.UI.Base.Utils.FindComponent<InputField>(transform, "money/InputField");
            _money.contentType = InputField.ContentType.IntegerNumber;
            _money.onEndEdit.AddListener(OnMoneyInput);
            // Only the main role's own panel accepts typed money.
            _money.interactable = (roleID == Helper.MainRole.Id);

            int len = Hades.DataMgr.Wrapper.MiscHash.GetUnit("ftfswap_max_item").value;
            for (int i = 0; i < len; i++)
            {
                FTFSwapItemWidget itemWidget = FTFSwapItemWidget.Create("");
                Lannono.UI.Base.Utils.SetParent(_content, itemWidget.transform);
                _items.Add(itemWidget);
            }
        }

        public uint GetUpMoney()
        {
            return _upMoney;
        }

        private void OnMoneyInput(string money)
        {
            // Without a callback, as on the partner's panel, typed input is ignored.
            if (_onMoneyChange != null)
            {
                // The field goes back to 0 before validation; it shows an amount again only when
                // SetItem writes the money from the swap data.
                _money.text = 0.ToString();
                uint inputMoney;
                if (!uint.TryParse(money, out inputMoney))
                    return;
                // Amounts above what GetCurrencyByType(3) returns raise an error tip and leave
                // _upMoney unchanged.
                if (inputMoney <= Lannono.UI.Base.Utils.GetCurrencyByType(3))
                {
                    _upMoney = inputMoney;
                    _onMoneyChange.Invoke(_upMoney);
                }
                else
                {
                    Lannono.Base.EvtDispatcher.Dispatch((int)Logic.EvtType.ErrorTips, Hades.DataMgr.Wrapper.Language.GetStr("ui_ftf_undercoin"));
                }
            }
        }

        public void SetItem(List<EquipInfo> items, uint money, bool isSelf = false)
        {
            // Every slot is cleared before refilling, so slots past the end of the new list stay
            // empty; the list is assumed to hold no more entries than there are slots.
            for (int i = 0; i < _items.Count; i++)
            {
                _items[i].Clear();
            }

            for (int i = 0; i < items.Count; i++)
            {
                _items[i].InitItem(items[i], isSelf);
            }

            _money.text = money.ToString();
        }

        public void Lock(bool isLock)
        {
            _isLock = isLock;
            _lock.gameObject.SetActive(_isLock);
        }

        public bool IsLock()
        {
            return _isLock;
        }
    }

}
