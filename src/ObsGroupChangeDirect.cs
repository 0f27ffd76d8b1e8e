namespace DORLAVIA
{
    /// <summary>
    /// Behavior for the direction changer. BallController gives the ball its new direction; the
    /// changer is retired at the end of the turn.
    /// </summary>
    public class ObsGroupChangeDirect : ObsGroupGeneric
    {
        public ObsGroupChangeDirect()
        {
        }

        public override void OnObstacleHit(int ballObjID, int obsObjID)
        {
            Components.MapChangeDirection.Get(obsObjID).IsActivated = true;
        }
    }
}
