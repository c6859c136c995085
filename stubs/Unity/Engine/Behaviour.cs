// Stand-in for UnityEngine's Behaviour (Unity engine, not available here).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                ObjectLifecycle.RefreshEnabled(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_GameObject != null && m_GameObject.m_ActiveInHierarchy; }
        }

        internal override bool IsEnabledForMessages
        {
            get { return m_Enabled; }
        }
    }
}
