using DG.Tweening;
using UnityEngine;

namespace DORLAVIA
{
    /// <summary>
    /// Shows a laser's beams each time a ball goes through it.
    /// </summary>
    public class LaserEffectGroup : IObstacleGroup
    {
        private LaserEffectConfig m_Config;

        public LaserEffectGroup()
        {
        }

        public void SetConfig(LaserEffectConfig config)
        {
            m_Config = config;
        }

        public void DisableObstacle(int obsObjID) { }

        public void OnExploseHit(int ballObjID, int obsObjID) { }

        public void OnLaserHit(int ballObjID, int obsObjID) { }

        public void OnLightningHit(int obsObjID) { }

        public void OnNewObstacle(int obsObjID) { }

        public void OnObstacleHit(int ballObjID, int obsObjID)
        {
            LaserComponent laser = Components.MapLaser.Get(obsObjID);
            if (laser.ObjV != null)
            {
                ShowLine(laser.ObjV, new Vector3(0, 1, 1), m_Config.Time);
                if (laser.EffectV != null) laser.EffectV.Play();
            }
            if (laser.ObjH != null)
            {
                ShowLine(laser.ObjH, new Vector3(1, 0, 1), m_Config.Time);
                if (laser.EffectH != null) laser.EffectH.Play();
            }
        }

        /// <summary>
        /// Shows a beam that thins to nothing on the axes where thin is 0 over time, then hides it
        /// at its first scale. A beam still showing is completed first, so hits do not stack.
        /// </summary>
        public static Tweener ShowLine(GameObject line, Vector3 thin, float time)
        {
            int lineID = line.GetInstanceID();
            Systems.Tweens.KillTween(lineID);

            Transform trans = line.transform;
            Vector3 scale = trans.localScale;
            line.SetActive(true);
            Tweener tween = trans.DOScale(new Vector3(scale.x * thin.x, scale.y * thin.y, scale.z * thin.z), time)
                .OnComplete(() =>
                {
                    line.SetActive(false);
                    trans.localScale = scale;
                });
            Systems.Tweens.SetTween(lineID, tween);
            return tween;
        }
    }
}
