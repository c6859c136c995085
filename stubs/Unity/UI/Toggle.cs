// Stand-in for Unity's UGUI Toggle (Unity engine, not available here).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        public Graphic graphic;

        private bool m_IsOn;
        private ToggleGroup m_Group;

        // Setting a new value fires onValueChanged. Inside an active group, switching on turns the
        // other toggles of the group off (each firing its own listeners); switching off the last
        // toggle that is on is refused unless the group allows it, and then the toggle stays on
        // and its listeners hear "on" again.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                if (m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled)
                {
                    if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                    {
                        m_IsOn = true;
                        m_Group.SwitchOthersOff(this);
                    }
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group == value)
                {
                    return;
                }
                if (m_Group != null)
                {
                    m_Group.Unregister(this);
                }
                m_Group = value;
                if (m_Group != null)
                {
                    m_Group.Register(this);
                    if (m_IsOn && isActiveAndEnabled && m_Group.isActiveAndEnabled)
                    {
                        m_Group.SwitchOthersOff(this);
                    }
                }
            }
        }

        // How a click reaches the toggle (the host's `click PATH`): it flips isOn when the toggle
        // is active and interactable.
        public void OnPointerClick(PointerEventData eventData)
        {
            if (TryPress())
            {
                isOn = !isOn;
            }
        }

        // A clone in a group (the group copied with it, or the original's group) is one of its
        // members too.
        protected internal override void CopyTo(Component clone, Func<Object, Object> remap)
        {
            Toggle t = (Toggle)clone;
            if (t.m_Group != null)
            {
                t.m_Group.Register(t);
            }
        }
    }
}
