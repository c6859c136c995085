// Stand-in for Unity's UGUI Selectable (Unity engine, not available here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Base of the controls the player can press (Button, Toggle, Slider, InputField).
    public class Selectable : MonoBehaviour
    {
        public enum Transition
        {
            None,
            ColorTint,
            SpriteSwap
        }

        private bool m_Interactable = true;
        private Transition m_Transition = Transition.ColorTint;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public Transition transition
        {
            get { return m_Transition; }
            set { m_Transition = value; }
        }

        protected internal override bool RequiresRectTransform
        {
            get { return true; }
        }

        // A press reaches the control only while it is active in the hierarchy, enabled and
        // interactable; the pressed object becomes the event system's selected object.
        internal bool TryPress()
        {
            if (!isActiveAndEnabled || !m_Interactable)
            {
                return false;
            }
            EventSystem.current.m_SelectedGameObject = gameObject;
            return true;
        }
    }
}
