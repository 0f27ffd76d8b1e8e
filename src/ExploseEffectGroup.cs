using UnityEngine;

namespace DORLAVIA
{
    /// <summary>
    /// Effects of explosive bricks: the idle loop while the brick lives, and its blast lines when
    /// it breaks.
    /// </summary>
    public class ExploseEffectGroup : IObstacleGroup
    {
        private LaserEffectConfig m_Config;
        private EffectConfig m_EffectConfig;

        public ExploseEffectGroup()
        {
        }

        public void SetConfig(LaserEffectConfig config)
        {
            m_Config = config;
        }

        public void SetEffectConfig(EffectConfig config)
        {
            m_EffectConfig = config;
        }

        public void DisableObstacle(int obsObjID) { }

        public void OnExploseHit(int ballObjID, int obsObjID)
        {
            ShowExplose(obsObjID);
        }

        public void OnLaserHit(int ballObjID, int obsObjID)
        {
            ShowExplose(obsObjID);
        }

        public void OnLightningHit(int obsObjID)
        {
            ShowExplose(obsObjID);
        }

        /// <summary>
        /// The idle loop is a child of the brick, so it follows the brick down and hides with it.
        /// The spawner places and sizes it afterwards.
        /// </summary>
        public void OnNewObstacle(int obsObjID)
        {
            ExploseComponent expComp = Components.MapExplose.Get(obsObjID);
            GameObject prefab = m_EffectConfig.ExploseIdleA;
            if (expComp.Type == LaserType.Vertical)
            {
                prefab = m_EffectConfig.ExploseIdleV;
            }
            else if (expComp.Type == LaserType.Horizontal)
            {
                prefab = m_EffectConfig.ExploseIdleH;
            }
            else if (expComp.Type == LaserType.Both)
            {
                prefab = m_EffectConfig.ExploseIdleHV;
            }
            GameObject idleFx = PrefabHelper.Clone(prefab);
            idleFx.SetActive(true);
            idleFx.transform.SetParent(Components.MapTransform.Get(obsObjID).Value);
            expComp.ObjIdleFX = idleFx;
            idleFx.GetComponent<ParticleSystem>().Play();
        }

        public void OnObstacleHit(int ballObjID, int obsObjID)
        {
            ShowExplose(obsObjID);
        }

        /// <summary>
        /// Runs after the brick's own group, so a brick that this hit broke is already at zero.
        /// </summary>
        private void ShowExplose(int obsObjID)
        {
            if (Systems.HitPoint.IsAlive(obsObjID)) return;

            ExploseComponent expComp = Components.MapExplose.Get(obsObjID);
            if (expComp.ObjV != null)
            {
                expComp.TweenV = LaserEffectGroup.ShowLine(expComp.ObjV, new Vector3(0, 1, 1), m_Config.Time);
            }
            if (expComp.ObjH != null)
            {
                expComp.TweenH = LaserEffectGroup.ShowLine(expComp.ObjH, new Vector3(1, 0, 1), m_Config.Time);
            }
            if (expComp.ObjA != null)
            {
                expComp.TweenA = LaserEffectGroup.ShowLine(expComp.ObjA, new Vector3(0, 0, 1), m_Config.Time);
            }
        }
    }
}
