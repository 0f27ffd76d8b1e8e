/*
 * Takes obstacles out of play and tears down all obstacles. DisableObstacle flags one obstacle
 * through its IsDisable and IsActive components, hides its hit-point text through HitPointSystem,
 * and plays a burst effect for bonus objects. ClearAllObstacle kills every stored tween, then
 * destroys each obstacle's extra objects and root, and removes its components. SetEffectConfig
 * must be called before any bonus obstacle is disabled, because the effect prefab is read from
 * that config.
 */
using UnityEngine;

namespace DORLAVIA
{
    public class DisableSystem
    {
        private EffectConfig m_EffectConfig;
        public DisableSystem()
        {
        }
        public void SetEffectConfig(EffectConfig config)
        {
            m_EffectConfig = config;
        }
        /// <summary>
        /// Calling this twice does nothing the second time, because the IsDisable flag is checked
        /// first. Only add-ball, laser and change-direction bonuses get the burst effect.
        /// </summary>
        public void DisableObstacle(int objID)
        {
            IsDisableComponent isDisable = Components.MapIsDisable.Get(objID);
            if (isDisable.Value == true) return;
            isDisable.Value = true;
            Components.MapIsActive.Get(objID).Value = false;
            if (Components.MapHitPoint.IsContain(objID))
            {
                Systems.HitPoint.DisableText(objID);
            }
            if (Components.MapAddBall.IsContain(objID) || Components.MapLaser.IsContain(objID)
                || Components.MapChangeDirection.IsContain(objID))
            {
                ShowBonusExploseFX(objID);
            }
        }
        private void ShowBonusExploseFX(int objID)
        {
            Transform tf = Components.MapTransform.Get(objID).Value;
            // The clone is placed at the obstacle's world position. ParticleAutoDestroy is
            // expected on the prefab, since its StartRunning call is not null-checked.
            GameObject fx = PrefabHelper.Clone(m_EffectConfig.BonusExploseFx);
            fx.SetActive(true);
            fx.transform.position = tf.position;
            ParticleAutoDestroy pad = fx.GetComponent<ParticleAutoDestroy>();
            pad.StartRunning();
        }
        public void ClearAllObstacle()
        {
            // Tweens in MapTween are killed before the objects they may animate are destroyed
            // below.
            Systems.Tweens.KillAllTween();
            // The ID array is fetched once before the loop, and the loop removes each ID's
            // components as it goes.
            int[] arrObjID = Components.MapObstacle.GetArrayObjID();
            foreach (int objID in arrObjID)
            {
                if (Components.MapHitPoint.IsContain(objID))
                {
                    // Hit-point text lives in a separate RectTransform, so destroying the root
                    // does not remove it.
                    RectTransform rectT = Components.MapText.Get(objID).Rect;
                    DestroyObject(rectT.gameObject);
                }
                if (Components.MapLaser.IsContain(objID))
                {
                    LaserComponent laserComp = Components.MapLaser.Get(objID);
                    DestroyObject(laserComp.ObjH);
                    DestroyObject(laserComp.ObjV);
                }
                if (Components.MapExplose.IsContain(objID))
                {
                    ExploseComponent exComp = Components.MapExplose.Get(objID);
                    DestroyObject(exComp.ObjA);
                    DestroyObject(exComp.ObjH);
                    DestroyObject(exComp.ObjV);
                    DestroyObject(exComp.ObjFX);
                    DestroyObject(exComp.ObjIdleFX);
                }
                if (Components.MapAddBall.IsContain(objID))
                {
                    AddBallComponent addBallComp = Components.MapAddBall.Get(objID);
                    DestroyObject(addBallComp.CloneObj);
                }
                if (Components.MapHole.IsContain(objID))
                {
                    HoleComponent holeComponent = Components.MapHole.Get(objID);
                    DestroyObject(holeComponent.ObjFX);
                }
                Transform tf = Components.MapTransform.Get(objID).Value;
                PrefabHelper.Destroy(tf.gameObject);
                // Components are removed after the root is destroyed, because the root's Transform
                // is read from MapTransform just before.
                Components.Remove(objID);
            }
        }
        /// <summary>
        /// Many component slots may be empty, for example ObjFX before an explosion has happened.
        /// Null entries are skipped.
        /// </summary>
        private void DestroyObject(GameObject obj)
        {
            if (obj != null)
            {
                PrefabHelper.Destroy(obj);
            }
        }
    }
}
