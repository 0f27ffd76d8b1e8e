/*
 * Four reward kinds with default numbering, from Ruby at 0 to Undo at 3.
 */
namespace DORLAVIA
{
    public enum RewardType
    {
        Ruby,
        Lightning,
        AddBall,
        Undo
    }
}
