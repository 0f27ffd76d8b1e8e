/*
 * Two leaderboard scopes with default values, World being 0 and Friend 1.
 */
namespace DORLAVIA
{
    public enum LBType
    {
        World,
        Friend
    }
}
