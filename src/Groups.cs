/*
 * Creates one shared instance of each obstacle group in a static constructor, so every obstacle
 * with a given behaviour goes through the same object. It also defines the add-ball behaviour.
 * When a ball hits an add-ball obstacle, OnObstacleHit swaps the obstacle for its clone, flies the
 * clone to DesPos, and removes the obstacle from play and from the level table. DisableObstacle
 * slides the clone horizontally to NextStartPos and hides it when the tween ends.
 */
using DG.Tweening;

namespace DORLAVIA
{
    public static class Groups
    {
        public static readonly IObstacleGroup ObstacleGeneric;
        public static readonly IObstacleGroup ObstacleNormal;
        public static readonly IObstacleGroup ObstacleLaserV;
        public static readonly IObstacleGroup ObstacleLaserH;
        public static readonly IObstacleGroup ObstacleLaserVH;

        public static readonly IObstacleGroup ObstacleExploseV;
        public static readonly IObstacleGroup ObstacleExploseVH;
        public static readonly IObstacleGroup ObstacleExploseH;
        public static readonly IObstacleGroup ObstacleExploseA;

        public static readonly IObstacleGroup ObstacleHitEffect;
        public static readonly IObstacleGroup LaserEffect;
        public static readonly IObstacleGroup ExploseEffect;
        public static readonly IObstacleGroup AddBallEffect;
        public static readonly IObstacleGroup ObstacleChangeDirect;
        public static readonly IObstacleGroup BlackHole;

        static Groups()
        {
            ObstacleGeneric = new ObsGroupGeneric();
            ObstacleNormal = new ObsGroupNormal();
            ObstacleLaserV = new ObsGroupLaserVertical();
            ObstacleLaserH = new ObsGroupLaserHorizontal();
            ObstacleLaserVH = new ObsGroupLaserVH();

            ObstacleExploseV = new ObsGroupExploseV();
            ObstacleExploseVH = new ObsGroupExploseVH();
            ObstacleExploseH = new ObsGroupExploseH();
            ObstacleExploseA = new ObsGroupExploseA();

            ObstacleHitEffect = new HitEffectGroup();
            LaserEffect = new LaserEffectGroup();
            ExploseEffect = new ExploseEffectGroup();
            AddBallEffect = new AddBallEffectGroup();
            ObstacleChangeDirect = new ObsGroupChangeDirect();
            BlackHole = new ObsGroupBlackHole();
        }
    }

    public class AddBallEffectGroup : IObstacleGroup
    {
        public AddBallEffectGroup()
        {
        }

        public void DisableObstacle(int obsObjID)
        {
            // Get throws if the ID has no AddBallComponent, so this group may be attached only to
            // obstacles registered in MapAddBall.
            var addBallComp = Components.MapAddBall.Get(obsObjID);
            var cloneBall = addBallComp.CloneObj;
            if (cloneBall != null)
            {
                // Only x is tweened, so y and z keep whatever the clone had when this starts, for
                // example the DesPos it reached in OnObstacleHit.
                var tween = cloneBall.transform.DOMoveX(addBallComp.NextStartPos.x, 0.5f)
                    .SetEase(Ease.OutCirc)
                    .OnComplete(() => { cloneBall.SetActive(false); });
                // Keyed by the clone's instance ID rather than the obstacle ID that OnObstacleHit
                // uses, so the two tweens are stored under separate keys.
                Systems.Tweens.SetTween(cloneBall.GetInstanceID(), tween);
            }

            Systems.Disable.DisableObstacle(obsObjID);
            // Clears the obstacle's cells in the level table.
            Systems.LevelTable.SetNoObstacle(obsObjID);
        }

        /// <summary>
        /// Laser, explosion and lightning hits and new-obstacle setup have no effect on an add-ball
        /// obstacle.
        /// </summary>
        public void OnExploseHit(int ballObjID, int obsObjID) { }

        public void OnLaserHit(int ballObjID, int obsObjID) { }

        public void OnLightningHit(int obsObjID) { }

        public void OnNewObstacle(int obsObjID) { }

        public void OnObstacleHit(int ballObjID, int obsObjID)
        {
            var comp = Components.MapAddBall.Get(obsObjID);
            comp.IsActivated = true;

            // The original is hidden and the clone is moved to its spot before the clone is shown,
            // so the clone first appears where the obstacle was.
            comp.Obj.SetActive(false);
            var cloneObj = comp.CloneObj;
            cloneObj.transform.position = comp.Obj.transform.position;
            cloneObj.SetActive(true);
            // Moves the clone to DesPos over 0.5 seconds, accelerating with InCubic.
            var tween = cloneObj.transform.DOMove(comp.DesPos, 0.5f)
                .SetEase(Ease.InCubic);
            Systems.Tweens.SetTween(obsObjID, tween);
            // The obstacle leaves play and the level table right after its tween starts; the clone
            // stays visible because it is a separate object.
            Systems.Disable.DisableObstacle(obsObjID);
            Systems.LevelTable.SetNoObstacle(obsObjID);

            Systems.Sound.PlayBonusAddBall();
        }
    }
}
