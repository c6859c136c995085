// Stand-in for Unity's UGUI ToggleGroup (Unity engine, not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    // Keeps at most one of its toggles on (see Toggle.isOn).
    public class ToggleGroup : MonoBehaviour
    {
        private bool m_AllowSwitchOff;
        private List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        internal void Register(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
            {
                m_Toggles.Add(toggle);
            }
        }

        internal void Unregister(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        internal bool AnyTogglesOn()
        {
            foreach (Toggle t in m_Toggles)
            {
                if (t != null && t.isOn)
                {
                    return true;
                }
            }
            return false;
        }

        internal void SwitchOthersOff(Toggle on)
        {
            foreach (Toggle t in m_Toggles.ToArray())
            {
                if (t != on && t != null)
                {
                    t.isOn = false;
                }
            }
        }

        // The copied member list keeps only the toggles that point at this copy.
        protected internal override void CopyTo(Component clone, Func<Object, Object> remap)
        {
            ToggleGroup g = (ToggleGroup)clone;
            g.m_Toggles.RemoveAll(t => (object)t == null || t.group != g);
        }
    }
}
