using UnityEngine;

namespace Root
{
    /// <summary>
    /// The products registered with the store. In Android static test mode only the test key is
    /// registered.
    /// </summary>
    [CreateAssetMenu(menuName = "Services/Iap")]
    public class IapConfig : ScriptableObject
    {
        public bool isAndroidStaticTest;
        public string androidStaticTestKey;
        public IapProduct[] products;
    }
}
