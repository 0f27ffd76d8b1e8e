using DG.Tweening;
using UnityEngine;

namespace DORLAVIA
{
    /// <summary>
    /// Hit feedback: the obstacle's shadow shrinks toward DesScale and fades to FadeShadow, then
    /// returns.
    /// </summary>
    public class HitEffectGroup : IObstacleGroup
    {
        private ObsHitEffectConfig m_Config;

        public HitEffectGroup()
        {
        }

        public void SetConfig(ObsHitEffectConfig config)
        {
            m_Config = config;
        }

        public void DisableObstacle(int obsObjID) { }

        public void OnExploseHit(int ballObjID, int obsObjID)
        {
            PlayEffect(obsObjID);
        }

        public void OnLaserHit(int ballObjID, int obsObjID)
        {
            PlayEffect(obsObjID);
        }

        public void OnLightningHit(int obsObjID)
        {
            PlayEffect(obsObjID);
        }

        public void OnNewObstacle(int obsObjID) { }

        public void OnObstacleHit(int ballObjID, int obsObjID)
        {
            PlayEffect(obsObjID);
        }

        /// <summary>
        /// Hits during a running effect add nothing, so the shadow always comes back to its start
        /// scale and alpha.
        /// </summary>
        private void PlayEffect(int obsObjID)
        {
            if (!Components.MapShadow.IsContain(obsObjID)) return;
            ShadowComponent shadow = Components.MapShadow.Get(obsObjID);
            if (shadow.IsTweening) return;

            shadow.IsTweening = true;
            Vector3 desScale = shadow.StartScale * m_Config.DesScale;
            desScale.z = shadow.Transform.localScale.z;
            shadow.Tween = shadow.Transform.DOScale(desScale, m_Config.Time)
                .SetLoops(2, LoopType.Yoyo)
                .OnComplete(() => { shadow.IsTweening = false; });
            shadow.Renderer.DOFade(m_Config.FadeShadow, m_Config.Time)
                .SetLoops(2, LoopType.Yoyo);
        }
    }
}
