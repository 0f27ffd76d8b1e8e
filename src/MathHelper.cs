/*
 * Clamps to min..max with max applied last, so ClampInt(5, 10, 3) yields 3.
 */
namespace DORLAVIA
{
    public class MathHelper
    {
        public static int ClampInt(int value, int min, int max)
        {
            value = value < min ? min : value;
            value = value > max ? max : value;
      
            return value;
        }
    }
}
