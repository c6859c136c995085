/*
 * Stepper whose Inc10 button rounds up to the next multiple of ten and whose Dec10 button
 * subtracts ten.
 */
namespace Lannono.UI.Common
{
    public class TenUpDownWidget : BaseUpDownWidget<TenUpDownWidget>
    {
        public override void Start()
        {
            base.Start();
            _txtInc10.text = "+10";
            _txtDec10.text = "-10";

            _inc10.onClick.AddListener(() =>
            {
                // For example, 23 gets +7 and becomes 30, and 30 gets +10 and becomes 40. For -3,
                // C#'s remainder is -3, so the step is 13 and the result is 10. Dec10 does not
                // round, so 23 becomes 13.
                OnAllocPoint(10 - NowNum % 10);
            });

            _dec10.onClick.AddListener(() =>
            {
                OnAllocPoint(-10);
            });
        }
    }
}
