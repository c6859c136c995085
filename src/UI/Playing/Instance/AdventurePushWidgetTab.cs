/*
 * Keeps the push/nochoice image in step with the push toggle: the image shows while the toggle is
 * off and hides when it turns on. Awake caches the image, and Start attaches the listener.
 */
using Lannono.Logic;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.View.Fight;
using UI = UnityEngine.UI;
using Component = UnityEngine.Component;

namespace Lannono.UI.Playing.Instance
{
    public class AdventurePushWidgetTab : Lannono.Base.HotFixBase
    {
        private UnityEngine.Transform _imageNochoice;

        public override void Awake()
        {
            _imageNochoice = transform.Find("push/nochoice");
        }

        public override void Start()
        {
            Utils.FindComponent<UnityEngine.UI.Toggle>(transform, "push").onValueChanged.AddListener(IsOn);
        }

        private void IsOn(bool isOn)
        {
            _imageNochoice.gameObject.SetActive(!isOn);
        }
    }
}
