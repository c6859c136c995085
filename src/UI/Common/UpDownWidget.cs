/*
 * Plain ±1 stepper with the Inc10/Dec10 buttons hidden. CloseBtn also hides the ±1 buttons and
 * blanks the field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Common
{
    public class UpDownWidget : BaseUpDownWidget<UpDownWidget>
    {
        public override void Start()
        {
            base.Start();
            _inc10.gameObject.SetActive(false);
            _dec10.gameObject.SetActive(false);
        }

        /// <summary>
        /// Clears FirstInput and the displayed text. The stored value _num is left as it was.
        /// </summary>
        public void CloseBtn()
        {
            _inc.gameObject.SetActive(false);
            _dec.gameObject.SetActive(false);
            FirstInput = false;
            _txtNum.text = "";
        }
    }
}
