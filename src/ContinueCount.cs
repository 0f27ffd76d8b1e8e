using System;
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    /// <summary>
    /// Countdown on a continue popup: shows the offer for the current continue and calls the
    /// time-out callback once when config.TimeWait seconds of game time have passed.
    /// </summary>
    public class ContinueCount : MonoBehaviour
    {
        [SerializeField] private Text m_Title;
        [SerializeField] private Text m_Content;
        [SerializeField] private Text m_Price;
        [SerializeField] private Text m_Time;

        private ContinueConfig m_Config;
        private Action m_OnTimeOut;

        private float m_TimeLeft;
        private bool m_IsCounting;

        /// <summary>
        /// abContinue only chooses, in ScreenController, which popup is shown; both count alike.
        /// </summary>
        public void Init(ContinueConfig config, Action onTimeOut, int abContinue)
        {
            m_Config = config;
            m_OnTimeOut = onTimeOut;
        }

        public void SetContinueContent(int count)
        {
            ContinueContent content = m_Config.Contents[count];
            m_Title.text = content.Title;
            m_Content.text = content.Content;
            m_Price.text = content.Price.ToString();
        }

        /// <summary>
        /// Restarts from the full time; a popup shown again after the shop counts down anew.
        /// </summary>
        public void StartCount()
        {
            m_TimeLeft = m_Config.TimeWait;
            m_IsCounting = true;
            ShowTime();
        }

        public void StopCount()
        {
            m_IsCounting = false;
        }

        private void Update()
        {
            if (!m_IsCounting) return;

            m_TimeLeft -= Time.deltaTime;
            if (m_TimeLeft <= 0)
            {
                // Stopped before the callback, which closes the popup and stops the count again.
                m_IsCounting = false;
                m_TimeLeft = 0;
                ShowTime();
                m_OnTimeOut();
                return;
            }
            ShowTime();
        }

        private void ShowTime()
        {
            m_Time.text = Mathf.CeilToInt(m_TimeLeft).ToString();
        }
    }
}
