namespace DORLAVIA
{
    /// <summary>
    /// Behavior for explosive bricks that blow up their row when they break.
    /// </summary>
    public class ObsGroupExploseH : ObsGroupNormal
    {
        public ObsGroupExploseH()
        {
        }

        protected override void OnBreak(int ballObjID, int obsObjID)
        {
            Systems.Sound.PlayBrickExplose();
            foreach (int targetID in GetTargets(obsObjID, true, false, false))
            {
                Components.MapObstacleGroup.Get(targetID).OnExploseHit(ballObjID, targetID);
            }
        }
    }
}
