// Stand-in for UnityEngine's ParticleSystem (Unity engine, not available here).
namespace UnityEngine
{
    // Nothing is simulated or drawn; it keeps the timing that effect code reads (Unity's defaults).
    public sealed class ParticleSystem : Component
    {
        private float m_Duration = 5f;
        private float m_StartDelay = 0f;
        private float m_StartLifetime = 5f;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_ParticleSystem;

            internal MainModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            // Seconds the system emits for.
            public float duration
            {
                get { return m_ParticleSystem.m_Duration; }
            }

            public MinMaxCurve startDelay
            {
                get { return new MinMaxCurve(m_ParticleSystem.m_StartDelay); }
            }

            // Seconds each particle lives.
            public MinMaxCurve startLifetime
            {
                get { return new MinMaxCurve(m_ParticleSystem.m_StartLifetime); }
            }
        }

        public struct MinMaxCurve
        {
            private readonly float m_Constant;

            public MinMaxCurve(float constant)
            {
                m_Constant = constant;
            }

            public float constantMax
            {
                get { return m_Constant; }
            }
        }
    }
}
