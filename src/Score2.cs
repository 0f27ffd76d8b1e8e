namespace DORLAVIA
{
    /// <summary>
    /// A user's two level-board scores.
    /// </summary>
    [System.Serializable]
    public struct Score2
    {
        public int x;
        public int y;
    }
}
