/*
 * Plays game sound effects through a single AudioSource, and limits how often some clips can
 * restart. Clips listed in limitCountSounds get a countdown keyed by instance ID. A limited play
 * goes ahead only when the countdown has fallen to the given overlap time, and then resets it to
 * the clip length. FixedUpdate counts every countdown down toward zero. SetSoundData must run
 * before any limited clip is played, or the countdown lookup throws.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DORLAVIA
{
    public class SoundSystem
    {
        private AudioSource m_AudioSource;
        private SoundClipData m_SoundData;

        private Dictionary<int, float> m_SfxTime;
        private List<int> m_ListSfx;

        public SoundSystem()
        {
            m_ListSfx = new List<int>();
            m_SfxTime = new Dictionary<int, float>();
        }
        public void SetAudioSource(AudioSource source)
        {
            m_AudioSource = source;
        }
        public void SetSoundData(SoundClipData data)
        {
            m_SoundData = data;
            AudioClip[] arr = data.limitCountSounds;
            for (int i = 0; i < arr.Length; i++)
            {
                AddSfx(arr[i]);
            }
        }

        public void PlayAudioBallHit(int objID)
        {
            if (m_AudioSource == null) return;
            if (!Components.MapSound.IsContain(objID)) return;
            PlayBrickHit();
        }
        public void PlayBrickHit()
        {
            PlayAudioClip(m_SoundData.ballAttack, m_SoundData.overlapseBallAttack);
        }
        public void PlayBrickExplose()
        {
            PlayAudioClip(m_SoundData.brickBomb);
            PlayAudioClip(m_SoundData.brickBomb);
            PlayAudioClip(m_SoundData.brickBomb);
            PlayAudioClip(m_SoundData.brickBomb);
            PlayAudioClip(m_SoundData.brickBomb);
            PlayAudioClip(m_SoundData.brickBomb);
            PlayAudioClip(m_SoundData.brickBomb);
        }
        public void PlayBonusAddBall()
        {
            PlayAudioClip(m_SoundData.addBall, m_SoundData.overlapseAddBall);
        }
        public void PlayBonusLaser()
        {
            PlayAudioClip(m_SoundData.laser, m_SoundData.overlapseLaser, 0.3f);
        }

        /// <summary>
        /// A negative overlap time, the default, plays without any limit. For example, a 0.5 s clip
        /// with overlap 0.2 can restart 0.3 s after it last played.
        /// </summary>
        public void PlayAudioClip(AudioClip audioClip, float overLapseTime = -1, float volume = 1)
        {
            if (m_AudioSource != null && audioClip != null)
            {
                if (overLapseTime < 0)
                {
                    m_AudioSource.PlayOneShot(audioClip, volume);
                }
                else
                {
                    int ID = audioClip.GetInstanceID();
                    float clipTimeOverlap = audioClip.length;
                    if (m_SfxTime[ID] <= overLapseTime)
                    {
                        m_SfxTime[ID] = clipTimeOverlap;
                        m_AudioSource.PlayOneShot(audioClip, volume);
                    }
                }
            }
        }

        /// <summary>
        /// Countdowns are clamped at 0 so the overlap check still passes when the overlap time is
        /// 0.
        /// </summary>
        public void FixedUpdate(float deltaTime)
        {
            int count = m_ListSfx.Count;
            for (int i = 0; i < count; i++)
            {
                int clipID = m_ListSfx[i];
                if (m_SfxTime[clipID] > 0)
                {
                    m_SfxTime[clipID] -= deltaTime;
                    if (m_SfxTime[clipID] < 0) m_SfxTime[clipID] = 0;
                }
            }
        }

        private void AddSfx(AudioClip audioClip)
        {
            int ID = audioClip.GetInstanceID();
            m_ListSfx.Add(ID);
            m_SfxTime[ID] = 0;
        }
    }
}
