/*
 * Drives the level-clear panel. Init looks up its texts, buttons, star images and reward objects
 * by fixed child positions, and it must run before Show, ResetStatStar or StopAllTween. Show
 * either animates the result (score count-up, stars revealed one by one, clear image tween) or, on
 * reshow, sets the final state at once. It then offers either a video reward or the next button.
 * While a reward is offered, a coroutine polls the services manager and shows a spinner until a
 * reward has loaded, and StopAllTween ends every tween and coroutine that Show starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Archon.SwissArmyLib.Coroutines;

namespace DORLAVIA
{
    public class LevelClearUI : MonoBehaviour
    {
        #region Variables
        private Text m_StageIndex;
        private Text m_Score;
        private Text m_Ruby;
        private Sprite m_StarLock;
        private Sprite m_StarUnlock;

        private RectTransform m_NextBtn;
        private RectTransform m_ClearImg;
        private RectTransform m_RewardObjClear;
        private RectTransform m_VideoBtn;
        private RectTransform m_VideoBtn2;

        private ParticleSystem[] m_StarParticles;
        private Image[] m_StarImgs;

        private float m_RewardPosY;

        private Tween m_ButtonTween;
        private Tween m_RewardTween;
        private Tween m_ClearTween;

        private GameObject m_RemoveAds;
        private GameObject m_LoadedRewardObj;
        private GameObject m_NotLoadedRewardObj;
        private RewardGOUI m_RewardGOUI;
        private Transform m_LoadingVideo;
        private Coroutine m_LoadingCorou;
        private Coroutine m_CheckingRewardCorou;
        private Coroutine m_StarCorou;
        #endregion

        #region Methods
        public void Init(Sprite starLock, Sprite starUnlock)
        {
            m_StarLock = starLock;
            m_StarUnlock = starUnlock;
            //child 0: background
            Transform contentTf = this.transform.GetChild(0);

            //text update
            m_StageIndex = contentTf.GetChild(2).GetComponent<Text>();

            m_Ruby = contentTf.GetChild(3).GetChild(1).GetComponent<Text>();

            m_Score = contentTf.GetChild(6).GetChild(1).GetComponent<Text>();

            //remove ads btn
            m_RemoveAds = contentTf.GetChild(11).gameObject;
            m_RemoveAds.GetComponent<IapNoAdsUI>().SetData();

            m_NextBtn = contentTf.GetChild(9).GetComponent<RectTransform>();
            m_ClearImg = contentTf.GetChild(4).GetComponent<RectTransform>();


            //loaded reward
            m_LoadedRewardObj = contentTf.GetChild(12).gameObject;
            //not loaded reward
            m_NotLoadedRewardObj = contentTf.GetChild(13).gameObject;

            m_RewardGOUI = m_LoadedRewardObj.transform.GetChild(1).GetComponent<RewardGOUI>();
            m_VideoBtn = m_RewardGOUI.GetComponent<RectTransform>();
            m_RewardGOUI.Init();

            m_VideoBtn2 = m_NotLoadedRewardObj.transform.GetChild(1).GetComponent<RectTransform>();
            m_LoadingVideo = m_NotLoadedRewardObj.transform.GetChild(1).GetChild(0);

            Transform clearUITf = contentTf.GetChild(7);
            m_RewardObjClear = clearUITf.GetChild(1).GetComponent<RectTransform>();
            // The reward block's starting Y is captured once here, before any tween has moved it,
            // and reused by every Show.
            m_RewardPosY = m_RewardObjClear.anchoredPosition.y;

            m_StarParticles = new ParticleSystem[3];
            m_StarImgs = new Image[3];

            Transform starTf = contentTf.GetChild(5);
            // The panel has exactly three stars, and each star image holds its particle system as
            // its first child.
            for (int i = 0; i < 3; i++)
            {
                m_StarImgs[i] = starTf.GetChild(i).GetComponent<Image>();
                m_StarParticles[i] = m_StarImgs[i].transform.GetChild(0).GetComponent<ParticleSystem>();
            }

            // The next button stays hidden until Show finds no reward to offer or
            // AfterShowRewardGO runs.
            m_NextBtn.gameObject.SetActive(false);
        }

        public void Show(int level, int score, int starCount, bool isHaveReward, bool isReshow = false)
        {
            m_StageIndex.text = level.ToString();

            if (!isReshow)
            {
                // The count starts at three quarters of the final score by integer division, so
                // 100 counts up from 75 and 10 from 7.
                GeneralTween.StartTween(GeneralTween.TweenTextCountUp(m_Score, score * 3 / 4, score, .5f, 30));

                m_StarCorou = StartCoroutine(IE_ShowStarUI(starCount));

                m_ClearTween = GeneralTween.TweeningClear(m_ClearImg);
            }
            else
            {
                m_Score.text = score.ToString();

                // Reshow only lights the earned stars and never relocks the others, so
                // ResetStatStar must run first to clear stars left from an earlier show.
                for (int i = 0; i < starCount; i++)
                {
                    m_StarImgs[i].sprite = m_StarUnlock;
                }

                m_ClearImg.transform.localScale = Vector3.one;
            }

            //tween for menu UI
            m_RewardTween = GeneralTween.TweeningReward(m_RewardObjClear, m_RewardPosY);

            if (isHaveReward)
            {
                m_RewardGOUI.StartLightEffect();

                m_NextBtn.gameObject.SetActive(false);
                // The next button stays hidden in this branch and comes back only through
                // AfterShowRewardGO.
                m_CheckingRewardCorou = StartCoroutine(IE_CheckingReward());
                m_ButtonTween = GeneralTween.TweeningButton(m_VideoBtn, Vector3.one);
            }
            else
            {
                m_LoadedRewardObj.SetActive(false);
                m_NotLoadedRewardObj.SetActive(false);
                m_NextBtn.gameObject.SetActive(true);
                m_ButtonTween = GeneralTween.TweeningButton(m_NextBtn, Vector3.one);
            }
        }

        IEnumerator IE_ShowStarUI(int starCount)
        {
            var waitPs = new WaitForSeconds(0.3f);
            // Each earned star plays its particles, swaps to the unlocked sprite and bounces 0.3 s
            // after the previous star. One WaitForSeconds instance is reused for every step.
            for (int i = 0; i < starCount; i++)
            {
                m_StarParticles[i].Play();
                m_StarImgs[i].sprite = m_StarUnlock;
                GeneralTween.TweeningStarClear(m_StarImgs[i].gameObject.transform);
                yield return waitPs;
            }
        }

        public void StopAllTween()
        {
            if (m_ButtonTween != null)
            {
                m_ButtonTween.Kill();
            }
            if (m_RewardTween != null)
            {
                m_RewardTween.Kill();
            }
            if (m_ClearTween != null)
            {
                m_ClearTween.Kill();
            }
            // m_RewardGOUI is set only in Init, so this call needs Init to have run.
            m_RewardGOUI.StopLightEffect();
            if (m_LoadingCorou != null)
            {
                StopCoroutine(m_LoadingCorou);
            }
            if (m_CheckingRewardCorou != null)
            {
                StopCoroutine(m_CheckingRewardCorou);
            }
            if (m_StarCorou != null)
            {
                StopCoroutine(m_StarCorou);
            }
        }

        public void UpdateRuby(int value)
        {
            if (m_Ruby == null)
            {
                // Resolves the same label path as Init, so the ruby count can be shown even before
                // Init runs.
                m_Ruby = this.transform.GetChild(0).GetChild(3).GetChild(1).GetComponent<Text>();
            }
            m_Ruby.text = RubyFormat.GetRubyFormat(value);
        }

        public void ResetStatStar()
        {
            // Depends on Init having filled m_StarImgs.
            for (int i = 0; i < m_StarImgs.Length; i++)
            {
                m_StarImgs[i].sprite = m_StarLock;
            }
        }

        public void ShowRemoveAdsBtn(bool isShow)
        {
            m_RemoveAds.SetActive(isShow);
        }

        IEnumerator IE_CheckingReward()
        {
            ShowLoadedRewardObj(false);

            m_LoadingCorou = StartCoroutine(IE_Loading());

            // Polled once per real-time second. If no reward ever loads, this loop and the spinner
            // keep running until StopAllTween stops them.
            while (!Singleton<ServicesManager>.instance.IsRewardLoaded())
            {
                yield return BetterCoroutines.WaitForSecondsRealtime(1f);
            }

            StopCoroutine(m_LoadingCorou);

            ShowLoadedRewardObj(true);
        }

        IEnumerator IE_Loading()
        {
            float time = .02f;
            while (true)
            {
                // Turns the spinner 0.02 × 400 = 8 degrees about Z per step, which is about 400
                // degrees per second at one step every 0.02 s.
                m_LoadingVideo.Rotate(time * 400f * Vector3.forward);
                yield return BetterCoroutines.WaitForSeconds(time, true);
            }
        }

        public void ShowLoadedRewardObj(bool isLoaded)
        {
            // Exactly one of the two reward objects is visible at a time.
            m_NotLoadedRewardObj.gameObject.SetActive(!isLoaded);
            m_LoadedRewardObj.SetActive(isLoaded);
        }

        public void AfterShowRewardGO()
        {
            // Once the reward has been offered, both reward objects go away and the next button
            // becomes the way forward.
            m_NotLoadedRewardObj.SetActive(false);
            m_LoadedRewardObj.SetActive(false);
            m_NextBtn.gameObject.SetActive(true);
        }

        public void SetReward(RewardType type, int amount)
        {
            m_RewardGOUI.SetReward(type, amount);
        }
        #endregion
    }
}
