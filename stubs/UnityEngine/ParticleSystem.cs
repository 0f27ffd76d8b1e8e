// Stand-in for Unity's ParticleSystem: holds its play state and main settings; no particles are made or drawn. After
// Play it is alive for main.duration seconds of game time, or until Stop.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant { get; set; }

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        /// <summary>A view onto the system's main settings: writing through it changes the system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public float duration
            {
                get => m_System.m_Duration;
                set => m_System.m_Duration = value;
            }

            public MinMaxCurve startSizeX
            {
                get => m_System.m_StartSizeX;
                set => m_System.m_StartSizeX = value;
            }

            public MinMaxCurve startSizeY
            {
                get => m_System.m_StartSizeY;
                set => m_System.m_StartSizeY = value;
            }
        }

        private float m_Duration = 5f;
        private MinMaxCurve m_StartSizeX = 1f;
        private MinMaxCurve m_StartSizeY = 1f;
        private bool m_Playing;
        private float m_PlayedAt;

        public MainModule main => new MainModule(this);

        public void Play()
        {
            m_Playing = true;
            m_PlayedAt = Time.time;
        }

        public void Stop() => m_Playing = false;

        public void Clear()
        {
        }

        public bool IsAlive() => m_Playing && Time.time - m_PlayedAt < m_Duration;
    }
}
