using Lannono.DataMgr.Wrapper;
using UnityEngine;

namespace Lannono.UI.Culture.Item
{
    /// <summary>
    /// Each subclass supplies only the label and whether the entry shows a button; the shared grid
    /// prefab and behaviour come from the generic base.
    /// </summary>
    public class ActivityGainGridWidget : GainGridWidget<ActivityGainGridWidget>
    {
        protected override string GetMethodName()
        {
            return Language.GetStr("ui_playing_adventure");
        }

        /// <summary>
        /// Activity, pay and exchange sources get no action button, so their entry is label only.
        /// </summary>
        protected override bool IsShowBtn()
        {
            return false;
        }
    }

    public class PayGainGridWidget : GainGridWidget<PayGainGridWidget>
    {
        protected override string GetMethodName()
        {
            return Language.GetStr("ui_gaintype_pay");
        }

        protected override bool IsShowBtn()
        {
            return false;
        }
    }

    public class ExchangeGainGridWidget : GainGridWidget<ExchangeGainGridWidget>
    {
        protected override string GetMethodName()
        {
            return Language.GetStr("ui_gaintype_exchange");
        }

        protected override bool IsShowBtn()
        {
            return false;
        }
    }
}
