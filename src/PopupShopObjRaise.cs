namespace DORLAVIA
{
    /// <summary>
    /// Where the popup shop was opened from: the menu, a skill bought while playing, or the
    /// continue popup.
    /// </summary>
    public enum PopupShopObjRaise
    {
        Menu,
        Playing,
        Continue
    }
}
