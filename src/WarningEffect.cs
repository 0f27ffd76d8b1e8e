/*
 * Plays a looping warning animation. The triangles under the first child light up one at a time
 * while the background under the second child fades in, then they dim one at a time while it fades
 * out. Init reads the configuration and the child images once, and it must run before StartEffect
 * because the coroutine uses what Init sets. StartEffect and StopEffect switch the object and the
 * coroutine on and off, and a flag stops a second start from launching a second coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    public class WarningEffect : MonoBehaviour
    {
        GameObject m_WarningTriangles;
        GameObject m_WarningBG;

        RawImage[] m_TrianglesImg;
        RawImage m_BgImg;

        Coroutine m_EffectCorou;

        bool m_IsInit;

        WaitForSeconds m_TimeWave;

        Color m_ColorTriangle;
        Color m_BGColor;

        bool m_IsShowingEffect;

        public void Init(WarningConfig config)
        {
            // Later calls are ignored, so a different config has no effect after the first call.
            if (m_IsInit) return;
            m_IsInit = true;

            m_TimeWave = new WaitForSeconds(config.TimeWave);
            m_ColorTriangle = config.WarningColor;
            m_BGColor = config.BGColor;

            // Depends on child order: child 0 holds the triangle images and child 1 holds the
            // background.
            m_WarningTriangles = transform.GetChild(0).gameObject;
            m_WarningBG = transform.GetChild(1).gameObject;

            m_BgImg = m_WarningBG.GetComponent<RawImage>();
            m_TrianglesImg = new RawImage[m_WarningTriangles.transform.childCount];

            for (int i = 0; i < m_TrianglesImg.Length; i++)
            {
                var trans = m_WarningTriangles.transform.GetChild(i);
                m_TrianglesImg[i] = trans.GetComponent<RawImage>();
                m_TrianglesImg[i].color = m_ColorTriangle;
            }
        }

        public void StartEffect()
        {
            if (m_IsShowingEffect) return;
            m_IsShowingEffect = true;

            gameObject.SetActive(true);
            m_EffectCorou = StartCoroutine(IE_Effect());
        }

        public void StopEffect()
        {
            if (m_EffectCorou!= null)
                StopCoroutine(m_EffectCorou);

            // In Unity, deactivating the object also stops its coroutines. Clearing the flag lets
            // the next StartEffect run.
            gameObject.SetActive(false);
            m_IsShowingEffect = false;
        }

        IEnumerator IE_Effect()
        {
            // Unlit triangles keep the configured colour but use a fixed alpha.
            Color offColor = m_ColorTriangle;
            offColor.a = 0x32 / 255.0f;
            // The background starts fully transparent each time the coroutine starts.
            Color offBGColor = m_BGColor;
            offBGColor.a = 0;
            int len = m_TrianglesImg.Length;

            while (true)
            {
                for (int i = 0; i < len; i++)
                {
                    m_TrianglesImg[i].color = m_ColorTriangle;
                    // Each step adds 1/len alpha, so the background is fully opaque after len
                    // steps: with 4 triangles it goes 0.25, 0.5, 0.75, 1. With no triangles,
                    // neither loop runs and only the middle wait repeats.
                    offBGColor.a += 1.0f / len;
                    m_BgImg.color = offBGColor;
                    yield return m_TimeWave;
                }

                // An extra pause with every triangle lit before the dimming starts.
                yield return m_TimeWave;

                for (int i = 0; i < len; i++)
                {
                    m_TrianglesImg[i].color = offColor;
                    // Mirrors the rising loop, so the background is transparent again after the
                    // last triangle.
                    offBGColor.a -= 1.0f / len;
                    m_BgImg.color = offBGColor;
                    yield return m_TimeWave;
                }
            }
        }
    }
}
