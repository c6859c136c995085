/*
 * Standard bag tabs whose start-up can also be triggered by Show; _bStart makes the base Start run
 * only once, whichever caller comes first.
 */
using UnityEngine;
using Utils = Lannono.UI.Base.Utils;

namespace Lannono.UI.Culture.Item
{
    public class RoleBagTabWidget : StandardBagTabWidget<RoleBagTabWidget>
    {
        private bool _bStart;

        public override void Awake()
        {
            SinkWidget(false);
        }

        public override void Start()
        {
            if (_bStart)
                return;

            _bStart = true;

            base.Start();
        }

        public void Show()
        {
            Start();
        }
    }
}
