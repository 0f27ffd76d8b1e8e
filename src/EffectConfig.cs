/*
 * Editor-created asset collecting effect prefabs under Inspector headers, with the curves and
 * timings used for the score and star effects.
 */
using UnityEngine;

namespace DORLAVIA
{
    [CreateAssetMenu(menuName = "Config/Effect")]
    public class EffectConfig : ScriptableObject
    {
        /// <summary>
        /// Header only labels groups in the Inspector and has no effect on how the fields are
        /// stored or read.
        /// </summary>
        [Header("Explose")] public GameObject ExploseH;
        public GameObject ExploseV;
        public GameObject ExploseHV;
        public GameObject ExploseA;

        [Header("Explose Idle Loop")] public GameObject ExploseIdleA;
        public GameObject ExploseIdleH;
        public GameObject ExploseIdleV;
        public GameObject ExploseIdleHV;

        [Header("Brick Break")] public GameObject BrickBreak;

        [Header("Laser Break")] public GameObject LaserBreak;

        [Header("Change Direction Break")] public GameObject CDBreak;

        [Header("Speed up")] public GameObject SpeedUp;

        [Header("Warning")] public GameObject WarningAlert;

        [Header("Line down")] public GameObject LineDown;

        [Header("Skill")] public GameObject SkillAddBall;
        public GameObject SkillLighting;
        public GameObject SkillUndoShot;

        [Header("Black Hole")] public GameObject BlackHole;
        public GameObject WhiteHole;

        [Header("ScoreFx")] public GameObject ScoreFxPrefab;
        public AnimationCurve ScoreFxCurve;
        public float ScoreFxTime;
        public float ScoreYPosDes;
        /// <summary>
        /// Hidden from the Inspector, so it cannot be set by hand on the asset, and as asset data
        /// it is shared by every reader.
        /// </summary>
        [HideInInspector] public GameObject ScoreFxParent;

        [Header("StartFx")] public GameObject StartFx;

        [Header("Bonus")] public GameObject BonusExploseFx;

        [Header("Level Clear")] public AnimationCurve StarClearCurve;
        public float StarClearTime;
    }
}
