using System.Collections.Generic;

namespace DORLAVIA
{
    /// <summary>
    /// Behavior for obstacles that a ball cannot break (static blocks, add-ball carriers, holes).
    /// It is also the base of the other obstacle groups.
    /// </summary>
    public class ObsGroupGeneric : IObstacleGroup
    {
        public ObsGroupGeneric()
        {
        }

        public virtual void DisableObstacle(int obsObjID)
        {
            Systems.Disable.DisableObstacle(obsObjID);
            Systems.LevelTable.SetNoObstacle(obsObjID);
        }

        public virtual void OnExploseHit(int ballObjID, int obsObjID) { }

        public virtual void OnLaserHit(int ballObjID, int obsObjID) { }

        public virtual void OnLightningHit(int obsObjID) { }

        public virtual void OnNewObstacle(int obsObjID) { }

        public virtual void OnObstacleHit(int ballObjID, int obsObjID) { }

        /// <summary>
        /// The shown, enabled hit-point obstacles in the grid rows of this obstacle, its columns,
        /// or the ring of cells around it, each once and bottom row first. The obstacle itself is
        /// left out.
        /// </summary>
        protected static List<int> GetTargets(int obsObjID, bool isRow, bool isColumn, bool isAround)
        {
            LevelTableComponent table = Components.LevelTable;
            ObstacleComponent obs = Components.MapObstacle.Get(obsObjID);
            int col = table.ConvertTrueColumn(obs.Col);
            List<int> targets = new List<int>();
            for (int r = 0; r < table.Rows; r++)
            {
                for (int c = 0; c < table.Cols; c++)
                {
                    bool inRow = r >= obs.Row && r < obs.Row + obs.Height;
                    bool inColumn = c >= col && c < col + obs.Width;
                    bool isNear = r >= obs.Row - 1 && r <= obs.Row + obs.Height
                        && c >= col - 1 && c <= col + obs.Width;
                    if (!(isRow && inRow || isColumn && inColumn || isAround && isNear) || !table.IsHasObj(r, c))
                        continue;

                    int objID = table.GetObjID(r, c);
                    if (objID != obsObjID && !targets.Contains(objID) && Components.MapHitPoint.IsContain(objID)
                        && !Components.MapIsDisable.Get(objID).Value && Components.MapIsActive.Get(objID).Value)
                    {
                        targets.Add(objID);
                    }
                }
            }
            return targets;
        }
    }
}
