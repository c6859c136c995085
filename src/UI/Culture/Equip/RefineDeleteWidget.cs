/*
 * Refine-slot removal panel built on RefineGemsWidget: it shows a tip when an equipment piece is
 * chosen but no refine slot is, and on the action button sends a delete request for the selected
 * slot and gem, then clears the selection.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Proto.Com;
using Lannono.UI.Base;
using Lannono.UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Equip
{
    public class RefineDeleteWidget : RefineGemsWidget<RefineDeleteWidget>
    {
        protected override string GetBtnTitle()
        {
            return "ui_refine_delete_2";
        }

        protected override void OnRefresh()
        {
            base.OnRefresh();
            
            if (_equipID != 0)
            {
                ShowTips(_refineinfo == null);
            }
        }

        protected override void OnCompulsionClicked()
        {
            base.OnCompulsionClicked();

            // A visible tip means the request cannot go ahead, so it returns before sending and
            // before clearing the selection.
            if (transform.Find("Tip").gameObject.activeSelf)
            {
                return;
            }

            if (_refineinfo != null)
            {
                SetIndexRefine();
                // SetIndexRefine fills _indexRefine first, and the request uses it together with
                // the equipment id and the selected gem's data id.
                Helper.MainRole.Refine.RefineDeleteReq(_equipID, _indexRefine, _selectGem.data_id);
            }

            _refineinfo = null;
            _indexRefine = -1;
        }
    }
}
