// Stand-in for namespaces that the game's files import but take nothing from. A namespace only reaches another
// assembly through a type in it, so each holds an empty internal marker class.
namespace ArchonFramework
{
    internal static class NamespaceMarker
    {
    }
}

namespace CyrorenGame.Core
{
    internal static class NamespaceMarker
    {
    }
}

namespace Purchasing
{
    internal static class NamespaceMarker
    {
    }
}

namespace Archon.SwissArmyLib.Events
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Networking
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Serialization
{
    internal static class NamespaceMarker
    {
    }
}
