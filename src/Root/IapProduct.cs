using System;

namespace Root
{
    /// <summary>
    /// One store product: the game's id and the id it has in each store.
    /// </summary>
    [Serializable]
    public class IapProduct
    {
        public string Id;
        public IapType Type;
        public string AndroidId;
        public string IosId;
    }
}
