namespace DORLAVIA
{
    /// <summary>
    /// Behavior for explosive bricks that blow up the cells around them when they break.
    /// </summary>
    public class ObsGroupExploseA : ObsGroupNormal
    {
        public ObsGroupExploseA()
        {
        }

        protected override void OnBreak(int ballObjID, int obsObjID)
        {
            Systems.Sound.PlayBrickExplose();
            foreach (int targetID in GetTargets(obsObjID, false, false, true))
            {
                Components.MapObstacleGroup.Get(targetID).OnExploseHit(ballObjID, targetID);
            }
        }
    }
}
