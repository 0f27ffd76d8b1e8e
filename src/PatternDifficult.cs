/*
 * Three pattern difficulty values with default numbering: Easy 0, Medium 1, Hard 2.
 */
namespace DORLAVIA
{
    public enum PatternDifficult
    {
        Easy,
        Medium,
        Hard
    }
}
