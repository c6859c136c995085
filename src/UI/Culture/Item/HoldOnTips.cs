/*
 * Item tips opened straight from the BagTips prefab for an item id, with the background mark
 * hidden and the tips flagged as standalone.
 */
using Lannono.Base;
using UnityEngine;

namespace Lannono.UI.Culture.Item
{
    public class HoldOnTips : BagTips
    {
        public override void Awake()
        {
            base.Awake();
            // Runs after base.Awake so the base setup is done before the mark is hidden.
            transform.Find("BGMark").gameObject.SetActive(false);
        }

        public static HoldOnTips OpenHoldOnTips(int id)
        {
            var holdOnTips = new HoldOnTips();
            holdOnTips.SetGameObject(ResourceMgr.Instantiate("Prefabs/UI/Culture/Item/BagTips"));
            holdOnTips.FullInfo = holdOnTips.GetFullInfo((ulong)id);
            holdOnTips._bAlone = true;
            return holdOnTips;
        }
    }
}
