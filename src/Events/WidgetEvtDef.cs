using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI
{
    /// <summary>
    /// Widget event ids; opening the main UI of a scene is the scene transition to that scene.
    /// </summary>
    public enum WidgetEvtDef
    {
        UILoading_OpenMainUI = (int)EvtType.SceneTransition,
    }
}
