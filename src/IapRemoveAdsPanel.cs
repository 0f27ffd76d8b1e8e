using UnityEngine;

namespace DORLAVIA
{
    /// <summary>
    /// Marks a remove-ads panel; the screens declare fields of this type but use no member.
    /// </summary>
    public class IapRemoveAdsPanel : MonoBehaviour
    {
    }
}
