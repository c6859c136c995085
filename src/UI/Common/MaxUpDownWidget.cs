/*
 * Stepper whose Inc10 button is relabelled with the localized "ui_text_max" text and jumps
 * straight to MaxNum. Dec10 is hidden and disabled.
 */
using Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Common
{
    public class MaxUpDownWidget : BaseUpDownWidget<MaxUpDownWidget>
    {
        public override void Start()
        {
            base.Start();

            _dec10.gameObject.SetActive(false);
            _dec10.interactable = false;
            _txtInc10.text = Language.GetStr("ui_text_max");

            _inc10.onClick.AddListener(() =>
            {
                // Direct assignment of MaxNum passes the clamp unchanged, so no error callback
                // fires.
                OnAllocPoint(MaxNum, true);
            });
        }
    }
}
