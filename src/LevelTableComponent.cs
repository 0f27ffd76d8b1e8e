/*
 * Tracks which obstacle fills each cell of a rows-by-columns grid and works out where obstacles
 * fall on the next step. Row indexes grow upward: the row above an obstacle is its Row plus its
 * Height. Obstacles keep a column centred on zero, which ConvertTrueColumn shifts by half the
 * width. The fall works in three steps over Components.MapObstacle. SortByRow orders the IDs.
 * SetUpBeforeCalculate freezes stacks resting on blocking static obstacles. CalculateTopDown
 * lowers each other obstacle's NextRow by one, moves any obstacle that overlaps a static one to
 * just below it, and pushes whatever is in its way further down.
 */
using UnityEngine;

namespace DORLAVIA
{
    public class LevelTableComponent
    {
        /// <summary>
        /// Both arrays are indexed [row, true column]; a cell whose IsObjs entry is false holds 0.
        /// </summary>
        int[,] ObjIDs;
        bool[,] IsObjs;
        public int Rows;
        public int Cols;
        int m_HalfCols;

        public LevelTableComponent(int rows, int cols)
        {
            ObjIDs = new int[rows, cols];
            IsObjs = new bool[rows, cols];
            Rows = rows;
            Cols = cols;
            // Integer division, so an odd width rounds down: 9 columns give 4.
            m_HalfCols = Cols / 2;

            SetEmptyAll();
        }

        public void SetEmptyAll()
        {
            for (int row = 0; row < Rows; row++)
            {
                for (int col = 0; col < Cols; col++)
                {
                    ObjIDs[row, col] = 0;
                    IsObjs[row, col] = false;
                }
            }
        }

        public bool IsHasObj(int row, int col)
        {
            return IsObjs[row, col];
        }
        public int GetObjID(int row, int col)
        {
            return ObjIDs[row, col];
        }

        /// <summary>
        /// Fills width by height cells from (row, col) rightward and upward; for example, width 2
        /// and height 1 at row 3, col 5 set [3,5] and [3,6]. There is no bounds check, so a
        /// footprint past the grid throws IndexOutOfRangeException, and overlapping cells take the
        /// later ID.
        /// </summary>
        public void SetObjID(int objID, int row, int col, int width, int height)
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    ObjIDs[row + y, col + x] = objID;
                    IsObjs[row + y, col + x] = true;
                }
            }
        }

        /// <summary>
        /// Clears the same footprint shape that SetObjID fills, with the same bounds precondition.
        /// </summary>
        public void SetNoObj(int row, int col, int width, int height)
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    ObjIDs[row + y, col + x] = 0;
                    IsObjs[row + y, col + x] = false;
                }
            }
        }

        /// <summary>
        /// Exchange-sorts the cached ID array into ascending Row, in place. Because GetArrayObjID
        /// returns the same array until the map changes, SetUpBeforeCalculate and CalculateTopDown
        /// see this order. Any Add or Remove on MapObstacle rebuilds the array and loses it.
        /// </summary>
        public void SortByRow()
        {
            var arrObs = Components.MapObstacle.GetArrayObjID();
            for (int i = 0; i < arrObs.Length; i++)
            {
                for (int j = i + 1; j < arrObs.Length; j++)
                {
                    var objID1 = arrObs[i];
                    var objID2 = arrObs[j];
                    if (Components.MapObstacle.Get(objID1).Row > Components.MapObstacle.Get(objID2).Row)
                    {
                        arrObs[i] = objID2;
                        arrObs[j] = objID1;
                    }
                }
            }
        }

        /// <summary>
        /// First pass: every enabled non-static obstacle is marked to move, and NextRow is reset to
        /// Row, so CalculateTopDown can tell untouched obstacles from pushed ones. Disabled
        /// obstacles keep their previous values.
        /// </summary>
        public void SetUpBeforeCalculate()
        {
            var arrObs = Components.MapObstacle.GetArrayObjID();
            for (int i = 0; i < arrObs.Length; i++)
            {
                int objID = arrObs[i];
                // Get throws if the obstacle has no IsDisableComponent, so each obstacle needs
                // one.
                bool isDisable = Components.MapIsDisable.Get(objID).Value;
                if (isDisable)
                    continue;

                ObstacleComponent obsComp = Components.MapObstacle.Get(objID);
                obsComp.IsMoveDown = !Components.MapStaticObs.IsContain(objID);
                obsComp.NextRow = obsComp.Row;
            }

            // Runs only after every flag has been set, so the first pass cannot undo the freezing
            // done here.
            for (int i = 0; i < arrObs.Length; i++)
            {
                int objID = arrObs[i];
                if (!Components.MapStaticObs.IsContain(objID))
                    continue;

                bool isDisable = Components.MapIsDisable.Get(objID).Value;
                if (isDisable)
                    continue;
                // Pass-through static obstacles do not hold up what sits on them.
                if (Components.MapStaticObs.Get(objID).IsGoThrough)
                    continue;

                ObstacleComponent obsComp = Components.MapObstacle.Get(objID);
                int row = obsComp.Row;
                int col = Components.LevelTable.ConvertTrueColumn(obsComp.Col);
                Components.LevelTable.SetObjAboveIsNotMove(row, col, obsComp.Width, obsComp.Height);
            }
        }

        /// <summary>
        /// Freezes each enabled, still-moving obstacle in the row directly above the footprint,
        /// then repeats from each of them, so a whole stack on a static obstacle stays put.
        /// Example: a static obstacle at row 2, height 1, columns 3 to 4 checks row 3 at columns 3
        /// and 4. It returns at once when that row is past the top.
        /// </summary>
        void SetObjAboveIsNotMove(int row, int col, int width, int height)
        {
            int aboveRow = row + height;
            if (aboveRow >= Rows)
                return;

            for (int i = col; i < col + width; i++)
            {
                if (!IsObjs[aboveRow, i])
                    continue;

                int objID = GetObjID(aboveRow, i);

                bool isDisable = Components.MapIsDisable.Get(objID).Value;
                if (isDisable)
                    continue;

                ObstacleComponent obsComp = Components.MapObstacle.Get(objID);

                // Already-frozen obstacles are skipped. This stops a wide obstacle seen in several
                // columns from being walked twice, and it ends the recursion.
                if (!obsComp.IsMoveDown)
                    continue;

                obsComp.IsMoveDown = false;
                int objRow = obsComp.Row;
                int objCol = ConvertTrueColumn(obsComp.Col);
                SetObjAboveIsNotMove(objRow, objCol, obsComp.Width, obsComp.Height);
            }
        }
        /// <summary>
        /// Scans the footprint at (row, col) and reports through objID the tallest static obstacle
        /// in it, keeping the first one found on a tie. It returns false with objID 0 if there is
        /// none. Rows below 0 are skipped, so a footprint dropped to row -1 can still be checked.
        /// </summary>
        bool IsHaveStaticObstacle(int row, int col, int width, int height, out int objID)
        {
            objID = 0;
            int maxHeight = 0;
            int tallestID = 0;
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (row + y < 0)
                        continue;
                    if (IsObjs[row + y, col + x])
                    {
                        objID = ObjIDs[row + y, col + x];

                        // Skipping the current tallest ID avoids repeating the lookup for each of
                        // its cells.
                        if (objID != tallestID && Components.MapStaticObs.IsContain(objID))
                        {
                            var obsComp = Components.MapObstacle.Get(objID);
                            if (obsComp.Height > maxHeight)
                            {
                                maxHeight = obsComp.Height;
                                tallestID = objID;
                            }
                        }
                    }
                }
            }
            objID = tallestID;
            return maxHeight > 0;
        }

        /// <summary>
        /// Walks the array from its end, so after SortByRow the highest obstacles are handled
        /// first, and their pushes are already in place when lower ones are reached.
        /// </summary>
        public void CalculateTopDown()
        {
            var arrObs = Components.MapObstacle.GetArrayObjID();

            for (int i = arrObs.Length - 1; i >= 0; i--)
            {
                var objID = arrObs[i];
                bool isDisable = Components.MapIsDisable.Get(objID).Value;
                if (isDisable)
                    continue;

                var obsComp = Components.MapObstacle.Get(objID);
                if (!obsComp.IsMoveDown)
                    continue;

                int row = obsComp.Row;
                int col = ConvertTrueColumn(obsComp.Col);
                // NextRow equal to Row means no push has lowered it yet, so it drops one row;
                // otherwise it keeps the lower row a push already gave it.
                if (row == obsComp.NextRow)
                {
                    row = obsComp.NextRow = obsComp.Row - 1;
                }
                else
                {
                    row = obsComp.NextRow;
                }
                // Row may be -1 here after the drop; the grid lookup skips rows below the grid.
                if (IsHaveStaticObstacle(row, col, obsComp.Width, obsComp.Height, out var bottomObjID))
                {
                    var bottomObsComp = Components.MapObstacle.Get(bottomObjID);
                    // Puts the obstacle's top row just under the static obstacle's bottom row.
                    // Example: a static obstacle at Row 2 and a height-1 obstacle at Row 3 give
                    // candidate row 2, which overlaps, so NextRow = 2 - 1 = 1.
                    obsComp.NextRow = bottomObsComp.Row - obsComp.Height;
                    // Moves anything between the candidate row and the new NextRow out of the way.
                    PushObjBelowDown(objID, row, obsComp.NextRow, col, obsComp.Width, obsComp.Height);
                }
            }
        }
        /// <summary>
        /// For each column of the pusher's footprint, scans from row1 down to row2 for the first
        /// non-static obstacle other than the pusher. If that obstacle is moving, its NextRow is
        /// lowered so its top sits below desRow, and the scan recurses over its old and new rows.
        /// Example: with desRow 1, a height-1 obstacle with NextRow 2 gets Min(2, 1 - 1) = 0.
        /// </summary>
        void PushObjBelowDown(int upObjID, int row1, int row2, int col, int width, int height)
        {
            int objRow = row1;
            int desRow = row2;
            int desCol = col;
            int minCol = col;
            int maxCol = minCol + width - 1;

            for (int x = minCol; x <= maxCol; x++)
            {
                int count = 0;
                for (int y = objRow; y >= desRow; y--)
                {
                    if (y < 0)
                        continue;
                    // Only the first other obstacle in each column is handled; anything below it
                    // is reached by recursion. A static one is passed through, not handled.
                    if (count > 0)
                        break;
                    if (IsObjs[y, x])
                    {
                        int objID = ObjIDs[y, x];
                        if (objID == upObjID || Components.MapStaticObs.IsContain(objID))
                            continue;

                        count++;
                        var objComp = Components.MapObstacle.Get(objID);
                        // A frozen obstacle still counts, so it ends this column's scan without
                        // being moved.
                        if (!objComp.IsMoveDown)
                            continue;

                        int nextRow = objComp.NextRow;
                        // Min keeps any lower row already assigned, so an obstacle met again from
                        // another column is never raised.
                        int desRow2 = Mathf.Min(objComp.NextRow, desRow - objComp.Height);
                        objComp.NextRow = desRow2;
                        int newCol = ConvertTrueColumn(objComp.Col);
                        PushObjBelowDown(objID, nextRow, desRow2, newCol, objComp.Width, objComp.Height);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a centred column to a grid index: with 9 columns, -4 becomes 0 and 4 becomes 8.
        /// ConvertNormalColumn reverses it.
        /// </summary>
        public int ConvertTrueColumn(int col)
        {
            col += m_HalfCols;
            return col;
        }

        public int ConvertNormalColumn(int trueCol)
        {
            trueCol -= m_HalfCols;
            return trueCol;
        }
    }
}
