namespace DORLAVIA
{
    /// <summary>
    /// Behavior for the vertical laser: every ball through it hits the bricks in its column.
    /// It stays until the end of the turn.
    /// </summary>
    public class ObsGroupLaserVertical : ObsGroupGeneric
    {
        public ObsGroupLaserVertical()
        {
        }

        public override void OnObstacleHit(int ballObjID, int obsObjID)
        {
            Components.MapLaser.Get(obsObjID).IsActivated = true;
            foreach (int targetID in GetTargets(obsObjID, false, true, false))
            {
                Components.MapObstacleGroup.Get(targetID).OnLaserHit(ballObjID, targetID);
            }
            Systems.Sound.PlayBonusLaser();
        }
    }
}
