using Lannono.Base;

namespace Lannono.UI.Base
{
    /// <summary>
    /// A main panel: besides being refreshed as any widget, it refreshes again when its layout
    /// gets the focus back after the layout above it is popped.
    /// </summary>
    public class MajorWidget<T> : Widget<T> where T : Widget<T>, new()
    {
        public MajorWidget()
        {
            EvtDispatcher.Register((int)EEvtID.LayOutGetFocus, OnLayOutGetFocus);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)EEvtID.LayOutGetFocus, OnLayOutGetFocus);
        }

        private void OnLayOutGetFocus(object param)
        {
            if (IsActive)
            {
                OnRefresh();
            }
        }
    }
}
