/*
 * Holds an obstacle's grid Row, its zero-centred Col and its size in cells, plus IsMoveDown and
 * NextRow, which LevelTableComponent fills in during the fall calculation.
 */
namespace DORLAVIA
{
	public class ObstacleComponent
	{
		public int Row;
		public int Col;
		public int Width;
		public int Height;
		public bool IsMoveDown;
		public int NextRow;

		public ObstacleComponent(int row, int col, int width, int height)
		{
			Row = row;
			Col = col;
			Width = width;
			Height = height;
		}
	}
}
