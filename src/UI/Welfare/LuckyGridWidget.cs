/*
 * One cell of a lottery grid. Init creates the award item, shows its name from the item table and
 * toggles the rare badge, while Choose and IsAward drive the selection highlight. After
 * IsAward(true), Choose no longer changes the highlight, so an awarded cell keeps whatever state
 * it had.
 */
using UnityEngine;
using UnityEngine.UI;
using Lannono.UI.Base;
using Lannono.UI.Culture.Item;
using Lannono.Proto.FM;

namespace Lannono.UI.Welfare
{
    public class LuckyGridWidget : Widget<LuckyGridWidget>
    {
        private Transform _choose;
        private Transform _nochoose;
        private Transform _rare;
        private int _rateValue;

        private bool _isAward = false;

        public override void Awake()
        {
            _choose = transform.Find("choose");
            // Starts unselected; only Choose turns the highlight on.
            _choose.gameObject.SetActive(false);
            _nochoose = transform.Find("nochoose");
            _rare = transform.Find("rare");
            Utils.FindComponent<Text>(_rare, "text").text = Helper.Language.GetStr("ui_welfare_text_rare");
            _rateValue = DataMgr.Wrapper.MiscHash.GetUnit("rate_weight", true).value;
           
        }
        //选中
        public void Choose(bool choose)
        {
            if (!_isAward)
            {
                _choose.gameObject.SetActive(choose);
            }
        }

        public void IsAward(bool isAward)
        {
            _isAward = isAward;
        }

        public void Init(LottoData lottoData)
        {
            AwardItemGrid item = AwardItemGrid.CreateAwardItemGrid(lottoData.item);
            item.IsBind = lottoData.is_bind;
            Utils.SetParent(transform.Find("item"), item.transform);
            Text nameText = Utils.FindComponent<Text>(transform, "name");
            // The rare flag is set before the item lookup, so the badge is right even when the
            // name lookup finds nothing.
            _rare.gameObject.SetActive(IsRare(lottoData));
            ItemData itemData = DataMgr.Wrapper.ItemHash.GetUnit(lottoData.item.param, false);
            // A missing item entry leaves the name text as the prefab has it.
            if (itemData == null)
            {
                return;
            }
            nameText.text = Helper.Language.GetStr(itemData.name);
        }

        /// <summary>
        /// Virtual so derived grids can decide rarity their own way; the default asks LottoHash.
        /// </summary>
        protected virtual bool IsRare(LottoData lottoData)
        {
            return DataMgr.Wrapper.LottoHash.GetLottoRare(lottoData);
        }
    }
}
