namespace DORLAVIA
{
    /// <summary>
    /// Behavior for explosive bricks that blow up their row and column when they break.
    /// </summary>
    public class ObsGroupExploseVH : ObsGroupNormal
    {
        public ObsGroupExploseVH()
        {
        }

        protected override void OnBreak(int ballObjID, int obsObjID)
        {
            Systems.Sound.PlayBrickExplose();
            foreach (int targetID in GetTargets(obsObjID, true, true, false))
            {
                Components.MapObstacleGroup.Get(targetID).OnExploseHit(ballObjID, targetID);
            }
        }
    }
}
