/*
 * Editor-created asset with one flag for mobile logging.
 */
using UnityEngine;

namespace DORLAVIA
{
    [CreateAssetMenu(menuName = "Game/Debug Config")]
    public class DebugConfig : ScriptableObject
    {
        public bool isMobileLog;
    }
}
