/*
 * Holds skill tuning values: a lightning hit-point percentage, and add-ball settings given both as
 * a percentage and as a fixed count, with a flag beside them.
 */
namespace DORLAVIA
{
    using UnityEngine;

    [CreateAssetMenu(menuName = "Game/SkillData")]
    public class SkillData : ScriptableObject
    {
        public float LightningHpPercent;

        public bool IsAddBallsByPercent;
        public float AddBallsPercent;
        public int AddBallsNumber;
    }
}
