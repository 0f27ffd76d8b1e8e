namespace DORLAVIA
{
    /// <summary>
    /// Behaviour shared by obstacles, keyed by the obstacle's object ID. A ballObjID of 0 means no
    /// ball.
    /// </summary>
    public interface IObstacleGroup
    {
        void OnNewObstacle(int obsObjID);
        void OnObstacleHit(int ballObjID, int obsObjID);
        void OnLaserHit(int ballObjID, int obsObjID);
        void OnExploseHit(int ballObjID, int obsObjID);
        void OnLightningHit(int obsObjID);
        void DisableObstacle(int obsObjID);
    }
}
