/*
 * Declares the pet feeding panel widget, which only carries the id of the role it is shown for;
 * PetCultureTabWidget creates it with RoleId 0.
 */
using DG.Tweening;
using Lannono.Base;
using Lannono.Logic.Culture;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Culture.Item;
using UnityEngine;
using UnityEngine.UI;
using Lannono.DataMgr.Wrapper;
using UnityEngine.Events;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.Proto.Com;
using Lannono.View;
using Image = UnityEngine.UI.Image;
using Text = UnityEngine.UI.Text;

namespace Lannono.UI.Culture.Pet
{
    public class PetFeedPanelWidget : Widget<PetFeedPanelWidget>
    {
        public ulong RoleId { get; set; }
    }
}
