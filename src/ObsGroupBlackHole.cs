namespace DORLAVIA
{
    /// <summary>
    /// Behavior for the black hole: a ball that enters it leaves from the linked white hole.
    /// </summary>
    public class ObsGroupBlackHole : ObsGroupGeneric
    {
        public ObsGroupBlackHole()
        {
        }

        public override void OnObstacleHit(int ballObjID, int obsObjID)
        {
            Components.MapBall.Get(ballObjID).Position = Components.MapHole.Get(obsObjID).DesPos;
        }
    }
}
