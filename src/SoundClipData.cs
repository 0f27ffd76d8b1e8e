/*
 * Groups the audio clips for game events, along with three float overlap values named after the
 * ball attack, add-ball and laser sounds. It only holds data and plays nothing itself.
 */
namespace DORLAVIA
{
    using UnityEngine;

    public class SoundClipData : ScriptableObject
    {
        /// <summary>
        /// An array of clips, separate from the single named clips below.
        /// </summary>
        public AudioClip[] limitCountSounds;

        public float overlapseBallAttack;
        public float overlapseAddBall;
        public float overlapseLaser;

        public AudioClip ballAttack;

        public AudioClip addBall;
        public AudioClip brickBomb;
        public AudioClip laser;
        public AudioClip button;
        public AudioClip alarmBottom;
        public AudioClip lightningSkill;
        public AudioClip tangBall;
        public AudioClip failContinue;
        public AudioClip stageClear;
        public AudioClip starScore;
        public AudioClip ballExp;
        public AudioClip starSmall;
        public AudioClip timeRevert;
        public AudioClip tuaNhanh;
    }

}
