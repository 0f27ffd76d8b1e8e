using UnityEngine;

namespace DORLAVIA
{
    /// <summary>
    /// Services settings of a build, referenced by BuildOptionsData.
    /// </summary>
    [CreateAssetMenu(menuName = "Config/Services Config")]
    public class ServicesConfig : ScriptableObject
    {
    }
}
