namespace DORLAVIA
{
    /// <summary>
    /// The three ways to play; its name goes into the analytics parameters.
    /// </summary>
    public enum Mode
    {
        Level,
        Classic,
        OneHundred
    }
}
