/*
 * Marks an obstacle as static. When IsGoThrough is true, falling obstacles pass below it instead
 * of resting on it.
 */
namespace DORLAVIA
{
	public class StaticObsComponent
	{
		public bool IsGoThrough;

		public StaticObsComponent(bool isGoThrough)
		{
			IsGoThrough = isGoThrough;
		}
	}
}
