/*
 * Holds the audio clip played for an object.
 */
using UnityEngine;

namespace DORLAVIA
{
    public class SoundComponent
    {
        public AudioClip Audio;

        public SoundComponent(AudioClip audioClip)
        {
            Audio = audioClip;
        }
    }
}
