namespace DORLAVIA
{
    /// <summary>
    /// Behavior for hit-point bricks: every hit takes points, and at zero the brick breaks.
    /// </summary>
    public class ObsGroupNormal : ObsGroupGeneric
    {
        protected EffectConfig m_EffectConfig;

        public ObsGroupNormal()
        {
        }

        public void SetEffectConfig(EffectConfig config)
        {
            m_EffectConfig = config;
        }

        /// <summary>
        /// Shows the brick's starting hit points; a brick spawned without points keeps its label
        /// until the spawner sets them.
        /// </summary>
        public override void OnNewObstacle(int obsObjID)
        {
            int hp = Components.MapHitPoint.Get(obsObjID).Value;
            if (hp > 0)
            {
                Systems.HitPoint.SetHP(obsObjID, hp);
            }
        }

        /// <summary>
        /// A ball takes one point, plus the bonus damage a late continue grants.
        /// </summary>
        public override void OnObstacleHit(int ballObjID, int obsObjID)
        {
            TakeDamage(ballObjID, obsObjID, 1 + Systems.HitPoint.BonusDam);
        }

        public override void OnLaserHit(int ballObjID, int obsObjID)
        {
            TakeDamage(ballObjID, obsObjID, 1 + Systems.HitPoint.BonusDam);
        }

        /// <summary>
        /// An explosion breaks the brick whatever its points, also with no ball (ballObjID 0).
        /// </summary>
        public override void OnExploseHit(int ballObjID, int obsObjID)
        {
            TakeDamage(ballObjID, obsObjID, Components.MapHitPoint.Get(obsObjID).Value);
        }

        /// <summary>
        /// The lightning skill has already taken the points and disabled a broken brick.
        /// </summary>
        public override void OnLightningHit(int obsObjID)
        {
            if (!Systems.HitPoint.IsAlive(obsObjID))
            {
                OnBreak(0, obsObjID);
            }
        }

        /// <summary>
        /// A disabled brick takes no more damage, so it scores and breaks only once.
        /// </summary>
        private void TakeDamage(int ballObjID, int obsObjID, int damage)
        {
            if (Components.MapIsDisable.Get(obsObjID).Value) return;

            Systems.HitPoint.TakeDamage(obsObjID, damage);
            if (!Systems.HitPoint.IsAlive(obsObjID))
            {
                Systems.Disable.DisableObstacle(obsObjID);
                Systems.LevelTable.SetNoObstacle(obsObjID);
                OnBreak(ballObjID, obsObjID);
            }
        }

        /// <summary>
        /// Runs once the brick is broken and out of the grid.
        /// </summary>
        protected virtual void OnBreak(int ballObjID, int obsObjID) { }
    }
}
