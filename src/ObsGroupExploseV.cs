namespace DORLAVIA
{
    /// <summary>
    /// Behavior for explosive bricks that blow up their column when they break.
    /// </summary>
    public class ObsGroupExploseV : ObsGroupNormal
    {
        public ObsGroupExploseV()
        {
        }

        protected override void OnBreak(int ballObjID, int obsObjID)
        {
            Systems.Sound.PlayBrickExplose();
            foreach (int targetID in GetTargets(obsObjID, false, true, false))
            {
                Components.MapObstacleGroup.Get(targetID).OnExploseHit(ballObjID, targetID);
            }
        }
    }
}
