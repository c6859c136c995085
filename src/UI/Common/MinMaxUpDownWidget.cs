/*
 * Stepper whose Inc10 and Dec10 buttons are relabelled with localized max/min text and set the
 * value directly to MaxNum or MinNum.
 */
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Common
{
    public class MinMaxUpDownWidget : BaseUpDownWidget<MinMaxUpDownWidget>
    {
        public override void Start()
        {
            base.Start();
            _txtInc10.text = Language.GetStr("ui_text_max");
            _txtDec10.text = Language.GetStr("ui_text_min");

            // Direct assignment of either bound passes the clamp, so neither error callback fires.
            _inc10.onClick.AddListener(() =>
            {
                OnAllocPoint(MaxNum, true);
            });

            _dec10.onClick.AddListener(() =>
            {
                OnAllocPoint(MinNum, true);
            });
        }
    }
}
