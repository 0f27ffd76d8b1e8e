// Stand-in for SwissArmyLib's UpdateLoop: the loop a BetterCoroutines routine runs in (only Update is used).
namespace Archon.SwissArmyLib.Utils
{
    public enum UpdateLoop
    {
        Update
    }
}
