namespace DORLAVIA
{
    /// <summary>
    /// Behavior for the horizontal laser: every ball through it hits the bricks in its row.
    /// It stays until the end of the turn.
    /// </summary>
    public class ObsGroupLaserHorizontal : ObsGroupGeneric
    {
        public ObsGroupLaserHorizontal()
        {
        }

        public override void OnObstacleHit(int ballObjID, int obsObjID)
        {
            Components.MapLaser.Get(obsObjID).IsActivated = true;
            foreach (int targetID in GetTargets(obsObjID, true, false, false))
            {
                Components.MapObstacleGroup.Get(targetID).OnLaserHit(ballObjID, targetID);
            }
            Systems.Sound.PlayBonusLaser();
        }
    }
}
