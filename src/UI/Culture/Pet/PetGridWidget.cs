/*
 * Defines three grid cell widgets for the pet screens, built on a shared base whose click reports
 * the grid's Id. Each subclass overrides SetFullInfo to build the Equip held in _full. The egg
 * grid treats Id as a key into the main role's items. The mook and bag grids treat Id as a pet
 * data id and make a one-count ItemInfo for it.
 */
using DG.Tweening;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Culture.Equip;
using Lannono.UI.Culture.Item;
using Lannono.View;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using IGrid = Lannono.UI.Culture.Item.IGrid;

namespace Lannono.UI.Culture.Pet
{
    public class PetEggGridWidget : BasePetGridWidget<PetEggGridWidget>, IGrid
    {
        protected override void SetFullInfo()
        {
            // Id 0 clears the cell, and an Id missing from the main role's items leaves _full as
            // it was.
            if (Id == 0) _full = null;
            else if (Helper.MainRole.Items.Gets().ContainsKey(Id))
            {
                _full = new Logic.Culture.Equip();
                _full.ItemInfo = Helper.MainRole.Items.Get(Id, true).ItemInfo;
            }
        }
    }

    public class PetMookGridWidget : BasePetGridWidget<PetMookGridWidget>, IGrid
    {
        protected override void SetFullInfo()
        {
            // _full is built only once per cell, and only when PetHash knows the id. For example,
            // Id 1001 gives an ItemInfo with data_id 1001 and overlap_count 1.
            if (Id != 0 && _full == null && DataMgr.Wrapper.PetHash.GetUnit((int)Id, false) != null)
            {
                _full = new Logic.Culture.Equip();
                ItemInfo itemInfo = new ItemInfo();
                itemInfo.data_id = (int)Id;
                itemInfo.overlap_count = 1;
                _full.ItemInfo = itemInfo;
            }
        }
    }

    public class PetBagGridWidget : BasePetGridWidget<PetBagGridWidget>, IGrid
    {
        protected override void SetFullInfo()
        {
            if (Id != 0 && _full == null && DataMgr.Wrapper.PetHash.GetUnit((int)Id, false) != null)
            {
                _full = new Logic.Culture.Equip();
                ItemInfo itemInfo = new ItemInfo();
                itemInfo.data_id = (int)Id;
                itemInfo.overlap_count = 1;
                _full.ItemInfo = itemInfo;
            }
        }
    }

    public class BasePetGridWidget<T> : BaseBagGridWidget<T> where T : BaseBagGridWidget<T>, IGrid, new()
    {
        protected override void OnClick()
        {
            if (OnClickGrid != null)
                OnClickGrid(Id);
        }
    }
}
