/*
 * Shows the rewards after an instance is cleared. Awake blanks the section labels, sets the
 * confirm label and hides the rank block. Once the money and item containers are cached, InitItem
 * places every reward from MainRole.Playing.CurPlayingFinishTrap into one of them as an award
 * grid. The confirm button pops the layout.
 */
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Proto.FM;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Base;
using Lannono.Logic.Fight;
using Lannono.UI.Culture.Item;

namespace Lannono.UI.Playing
{
    /// <summary>
    /// 副本通关 成功 界面结果
    /// </summary>
    public class ClearingWidget : Widget<ClearingWidget>
    {
        Transform _moneys;
        Transform _items;

        public override void Awake()
        {
            Utils.FindComponent<Text>(transform, "money/Text").text = string.Empty;
            Utils.FindComponent<Text>(transform, "item/Text").text = string.Empty;
            Utils.FindComponent<Text>(transform, "accept/Text").text = Language.GetStr("ui_text_ensure");
            Utils.FindComponent<Button>(transform, "accept").onClick.AddListener(Accept);

            transform.Find("rank").gameObject.SetActive(false);
            _moneys = transform.Find("money/moneys");
            _items = transform.Find("item/items");
            // Must run after _moneys and _items are found, because InstantiateItem parents each
            // grid under one of them.
            InitItem();
        }
       
        private void InitItem()
        {
            foreach (TypeParamVal tpv in MainRole.Playing.CurPlayingFinishTrap.rewards)
            {
                
                // Exp and Money share the money row and Item goes to the item row; any other
                // reward type falls through the switch and is not shown.
                switch ((GenralType)tpv.type)
                {
                    case GenralType.Exp:
                    case GenralType.Money:
                        {
                            InstantiateItem(_moneys, tpv);
                            break;
                        }
                    case GenralType.Item:
                        {
                            InstantiateItem(_items, tpv);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Empty override with no base call, so nothing runs here per frame.
        /// </summary>
        public override void Update()
        {
        }
        

        private void InstantiateItem(Transform content, TypeParamVal tpv)
        {
            // The grid is built from the reward entry and then reparented under the chosen row.
            AwardItemGrid grid = AwardItemGrid.CreateAwardItemGrid(tpv);
            Utils.SetParent(content, grid.transform);
        }

        private void Accept()
        {
            PopLayout();
        }
    }
}
