namespace DORLAVIA
{
    /// <summary>
    /// Behavior for the cross laser: every ball through it hits the bricks in its row and column.
    /// It stays until the end of the turn.
    /// </summary>
    public class ObsGroupLaserVH : ObsGroupGeneric
    {
        public ObsGroupLaserVH()
        {
        }

        public override void OnObstacleHit(int ballObjID, int obsObjID)
        {
            Components.MapLaser.Get(obsObjID).IsActivated = true;
            foreach (int targetID in GetTargets(obsObjID, true, true, false))
            {
                Components.MapObstacleGroup.Get(targetID).OnLaserHit(ballObjID, targetID);
            }
            Systems.Sound.PlayBonusLaser();
        }
    }
}
