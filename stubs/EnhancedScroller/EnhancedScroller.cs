// Stand-in for the EnhancedScroller asset (EnhancedUI.EnhancedScroller): the delegate interface the game implements,
// the cell view base class, and GetCellView, which makes a cell as an active clone of its prefab under the
// scroller. Nothing is drawn, so there is no scrolling.
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);

        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);

        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
    }

    public class EnhancedScroller : MonoBehaviour
    {
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            EnhancedScrollerCellView cell = Instantiate(cellPrefab, transform);
            cell.gameObject.SetActive(true);
            return cell;
        }
    }
}
