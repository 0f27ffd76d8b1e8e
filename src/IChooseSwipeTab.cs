/// <summary>
/// Told by SwipeMenu which tab a swipe ended on.
/// </summary>
public interface IChooseSwipeTab
{
    void ChooseTabBySwipeIndex(int index);
}
