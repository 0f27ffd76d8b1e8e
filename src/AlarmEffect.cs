using UnityEngine;

namespace DORLAVIA
{
    /// <summary>
    /// The warning alert prefab spawned by EffectController: a WarningEffect that carries its own
    /// config, so it can be played without Init from outside.
    /// </summary>
    public class AlarmEffect : WarningEffect
    {
        [SerializeField] private WarningConfig m_Config;

        public void Play()
        {
            Init(m_Config);
            StartEffect();
        }

        public void Stop()
        {
            StopEffect();
        }
    }
}
