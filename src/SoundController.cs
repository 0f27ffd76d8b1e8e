/*
 * Plays sounds in answer to game events and keeps the mute setting in line with the user's sound
 * preference. BehaviourStart hands the audio source and clip data to the shared sound system and
 * applies the saved preference. It must run before any event, since the mute toggle uses the audio
 * source it fetches. Most button events share one click sound, which on Android plays through a
 * separate bypass source and elsewhere through the sound system. Gameplay events each map to their
 * own clip, and fixed updates are forwarded to the sound system with their delta time.
 */
using Torteno.Audio;
using UnityEngine;

namespace DORLAVIA
{
    public class SoundController : MonoBehaviour, IEventListener, IEventBehaviour
    {
        private AudioSource m_AudioSource;
        private EventController m_EventController;


        [Header("Audio Data")]
        [SerializeField] private SoundClipData m_SoundData;
        [SerializeField] private UserData m_UserData;
        [SerializeField] private ButtonSound m_SoundSetting;
        [SerializeField] private ButtonSound m_SoundPause;
        [SerializeField] private ButtonSound m_SoundPauseAd;

        /// <summary>
        /// Separate click player, used only on Android.
        /// </summary>
        [SerializeField] AndroidAudioBypass.BypassAudioSource m_AndroidSoundClick;
        #region Override Methods

        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                case GameEvent.CLICK_TAB_SHOP:
                case GameEvent.CLICK_TAB_100_BALL:
                case GameEvent.CLICK_TAB_LEVEL:
                case GameEvent.CLICK_TAB_CLASSIC:
                case GameEvent.CLICK_TAB_BALL:

                case GameEvent.CLICK_SETTING:
                case GameEvent.CLICK_PAUSE:

                case GameEvent.CLICK_PLAY_CLASSIC:
                case GameEvent.CLICK_PLAY_100:
                case GameEvent.CLICK_PLAY_LEVEL:

                case GameEvent.CLICK_MENU:
                case GameEvent.CLICK_RETRY:
                case GameEvent.CLICK_CLOSE_SETTING:
                case GameEvent.CLICK_CLOSE_PAUSE:
                case GameEvent.CLICK_NEXT_LEVEL:
                case GameEvent.CLICK_CONTINUE:
                case GameEvent.CLOSE_CONTINUE:

                case GameEvent.SHOP_BALL_CLICK:
                case GameEvent.IAP_PACK_CLICK:
                case GameEvent.IAP_RUBY_CLICK:

                case GameEvent.CLICK_HTP:
                case GameEvent.CLICK_NEXT_HTP:
                case GameEvent.CLICK_BACK_HTP:
                case GameEvent.CLICK_CLOSE_HTP:

                case GameEvent.CLOSE_POPUP_SHOP:

                case GameEvent.CONTINUE_AFTER_LOSE:

                case GameEvent.CLICK_FACEBOOK:
                case GameEvent.CLICK_FB_LOGIN:
                case GameEvent.CLICK_GUEST_LOGIN:
                case GameEvent.CLICK_CONFIRM_NAME:

                case GameEvent.CLICK_WORLD_LB:
                case GameEvent.CLICK_FRIEND_LB:
                case GameEvent.CLICK_CLASSIC_LB:
                case GameEvent.CLICK_100BALL_LB:
                case GameEvent.CLICK_LEVEL_LB:
                case GameEvent.CLICK_TAB_LB:
                case GameEvent.CLOSE_CHEAT_CODE:

                case GameEvent.CLICK_TAB_BALL_SHOP:
                case GameEvent.CLICK_TAB_IAP_SHOP:

                case GameEvent.CLOSE_INPUT_NAME_LB:
                    {
                        // An event whose first parameter is the boolean false stays silent, for
                        // example CLOSE_INPUT_NAME_LB raised with false; any other first
                        // parameter, or none, plays the click.
                        if(param != null && param.Length > 0 && param[0].GetType() == typeof(bool) && !((bool)param[0]))
                        {
                            break;
                        }

                        if (Application.platform != RuntimePlatform.Android)
                        {
                            Systems.Sound.PlayAudioClip(m_SoundData.button);
                        }
                        else
                        {
                            // The bypass source does not play through m_AudioSource, so that
                            // source's mute flag is checked here to follow the sound setting.
                            if (m_AudioSource != null && m_AudioSource.mute == false)
                            {
                                m_AndroidSoundClick.Play();
                            }
                        }
                    }
                    break;

                case GameEvent.SKILL_LIGHTNING:
                    Systems.Sound.PlayAudioClip(m_SoundData.lightningSkill);
                    break;
                case GameEvent.SKILL_ADD_BALLS:
                    Systems.Sound.PlayAudioClip(m_SoundData.tangBall);
                    break;
                case GameEvent.SKILL_UNDO_SHOT:
                    Systems.Sound.PlayAudioClip(m_SoundData.timeRevert);
                    break;

                case GameEvent.SHOW_WARNING:
                    Systems.Sound.PlayAudioClip(m_SoundData.alarmBottom);
                    break;
                case GameEvent.SPEED_UP:
                    Systems.Sound.PlayAudioClip(m_SoundData.tuaNhanh);
                    break;
                // The preference is flipped and applied to the audio source before the click is
                // played.
                case GameEvent.CLICK_SOUND:
                    m_UserData.IsSound = !m_UserData.IsSound;
                    this.SetSoundState(m_UserData.IsSound);
                    Systems.Sound.PlayAudioClip(m_SoundData.button);
                    break;
                case GameEvent.TEST_WIN:
                    Systems.Sound.PlayAudioClip(m_SoundData.stageClear);
                    break;
                // Game over and the continue offer share the same clip.
                case GameEvent.TEST_GAME_OVER:
                    Systems.Sound.PlayAudioClip(m_SoundData.failContinue);
                    break;
                case GameEvent.SHOW_CONTINUE:
                    Systems.Sound.PlayAudioClip(m_SoundData.failContinue);
                    break;
                default:
                    break;
            }
        }

        public void BehaviourStart(EventController eventController)
        {
            this.m_EventController = eventController;
            m_AudioSource = GetComponent<AudioSource>();
            Systems.Sound.SetAudioSource(m_AudioSource);
            Systems.Sound.SetSoundData(m_SoundData);
            this.SetSoundState(m_UserData.IsSound);
        }

        public void BehaviourUpdate()
        {
        }

        public void BehaviourFixedUpdate(float deltaTime)
        {
            Systems.Sound.FixedUpdate(deltaTime);
        }

        /// <summary>
        /// Mutes the shared audio source when sound is off, and sets the pause, settings and
        /// pause-ad buttons to the same on/off state.
        /// </summary>
        private void SetSoundState(bool isSound)
        {
            this.m_AudioSource.mute = !isSound;
            this.m_SoundPause.SetState(isSound);
            this.m_SoundSetting.SetState(isSound);
            this.m_SoundPauseAd.SetState(isSound);
        }

        #endregion Override Methods
    }
}
