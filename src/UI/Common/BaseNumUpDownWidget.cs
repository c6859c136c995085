/*
 * Shows a read-only base value with the stepped amount appended in yellow. For example, BaseNum 5
 * and a step count of 3 display "5+3" with the 3 coloured. Only the ±1 buttons remain.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Common
{
    public class BaseNumUpDownWidget : BaseUpDownWidget<BaseNumUpDownWidget>
    {
        private int _baseNum;

        public int BaseNum
        {
            get { return _baseNum; }
            // Every assignment redraws the text, even when the value is unchanged.
            set { _baseNum = value; ShowNum(); }
        }

        public override void Start()
        {
            base.Start();

            _inc10.gameObject.SetActive(false);
            _dec10.gameObject.SetActive(false);
            _couldInput = false;
            _txtNum.enabled = false;
        }

        protected override void ShowNum()
        {
            // Standard content type lets the "+" and the colour tag through, which the
            // IntegerNumber type set in Awake would not accept.
            _txtNum.contentType = InputField.ContentType.Standard;
            if (_num != 0)
            {
                _txtNum.text = string.Format("{0}+<color=#FFFF00FF>{1}</color>", BaseNum, _num);
            }
            else
            {
                _txtNum.text = BaseNum.ToString();
            }
        }
    }
}
