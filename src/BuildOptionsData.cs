/*
 * Groups the level list, service settings and debug settings into one editor-created asset.
 */
using UnityEngine;

namespace DORLAVIA
{
    [CreateAssetMenu(menuName = "Config/Build Options")]
    public class BuildOptionsData : ScriptableObject
    {
        public ListLevelsData levelsData;

        public ServicesConfig servicesConfig;

        public DebugConfig debugConfig;
    }
}
