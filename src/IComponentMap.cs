namespace DORLAVIA
{
    /// <summary>
    /// Lets Components drop an entity from every map whatever its component type.
    /// </summary>
    public interface IComponentMap
    {
        void Remove(int objID);
    }
}
