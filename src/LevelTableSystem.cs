namespace DORLAVIA
{
    public class LevelTableSystem
    {
        public LevelTableSystem()
        {
        }
        /// <summary>
        /// Clears the table cells only if this object still owns the cell, so a newer object placed
        /// there is left alone.
        /// </summary>
        public void SetNoObstacle(int objID)
        {
            ObstacleComponent com = Components.MapObstacle.Get(objID);
            // Row and stored column are turned into a table column before lookup. A row below the
            // grid, where a mover on row 0 has dropped, holds nothing to clear.
            int trueCol = Components.LevelTable.ConvertTrueColumn(com.Col);
            if (com.Row >= 0 && Components.LevelTable.IsHasObj(com.Row, trueCol))
            {
                if (Components.LevelTable.GetObjID(com.Row, trueCol) == objID)
                {
                    Components.LevelTable.SetNoObj(com.Row, trueCol, com.Width, com.Height);
                }
            }
        }
    }
}
