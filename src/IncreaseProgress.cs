using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    /// <summary>
    /// Animates a filled bar toward a target number out of a maximum. Each call of
    /// ProgressFixedUpdate moves the shown number by speed bars per second of 60 Hz steps; a
    /// callback fires once when the shown number reaches its threshold.
    /// </summary>
    public class IncreaseProgress
    {
        private class ProgressCallback
        {
            public int Threshold;
            public Action Callback;
            public bool IsDone;
        }

        private const float STEP_TIME = 1f / 60f;

        private Image m_Bar;
        private float m_Speed;
        private int m_MaxNumber = 1;
        private float m_Current;
        private float m_Target;
        private List<ProgressCallback> m_Callbacks = new List<ProgressCallback>();

        public IncreaseProgress()
        {
        }

        public void Init(Image bar, float speed)
        {
            m_Bar = bar;
            m_Speed = speed;
        }

        public void SetMaxNumber(int max)
        {
            m_MaxNumber = max;
        }

        /// <summary>
        /// Snaps the bar to value with no animation; callbacks keep their fired state.
        /// </summary>
        public void ResetProgress(int value = 0)
        {
            m_Current = value;
            m_Target = value;
            UpdateBar();
        }

        public void IncreaseToNumber(int target)
        {
            m_Target = target;
        }

        /// <summary>
        /// Nothing moves until a target above the shown number is set, so this may run before
        /// Init.
        /// </summary>
        public void ProgressFixedUpdate()
        {
            if (m_Current < m_Target)
            {
                m_Current = Mathf.Min(m_Current + m_Speed * m_MaxNumber * STEP_TIME, m_Target);
                UpdateBar();
            }

            for (int i = 0; i < m_Callbacks.Count; i++)
            {
                if (!m_Callbacks[i].IsDone && m_Current >= m_Callbacks[i].Threshold)
                {
                    m_Callbacks[i].IsDone = true;
                    m_Callbacks[i].Callback();
                }
            }
        }

        public void ClearAllCallback()
        {
            m_Callbacks.Clear();
        }

        public void InitCallback(int threshold, Action callback)
        {
            m_Callbacks.Add(new ProgressCallback { Threshold = threshold, Callback = callback });
        }

        /// <summary>
        /// Re-arms the callbacks above value, e.g. after an undo rewinds the bar.
        /// </summary>
        public void ResetCallback(int value)
        {
            for (int i = 0; i < m_Callbacks.Count; i++)
            {
                if (m_Callbacks[i].Threshold > value)
                {
                    m_Callbacks[i].IsDone = false;
                }
            }
        }

        private void UpdateBar()
        {
            m_Bar.fillAmount = m_Current / m_MaxNumber;
        }
    }
}
