/*
 * Holds two colors and a wave time for a warning effect.
 */
namespace DORLAVIA
{
    using UnityEngine;

    public class WarningConfig : ScriptableObject
    {
        public Color WarningColor;
        public Color BGColor;
        public float TimeWave;
    }
}
