using Lannono.Base;

namespace Lannono.UI.Base
{
    /// <summary>
    /// The one HotFixBaseMgr of the UI: widgets and UI behaviours register with it, and Main ticks
    /// it every frame before the view manager.
    /// </summary>
    public class WidgetHotFixMgr : HotFixBaseMgr
    {
        private static WidgetHotFixMgr _instance;

        public static WidgetHotFixMgr Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new WidgetHotFixMgr();
                }
                return _instance;
            }
        }
    }
}
