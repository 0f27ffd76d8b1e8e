namespace DORLAVIA
{
    /// <summary>
    /// Direction of a laser or an explosion; Around is the area around the block.
    /// </summary>
    public enum LaserType
    {
        Vertical,
        Horizontal,
        Both,
        Around
    }
}
