// Stand-in for the project's fork of the LoopScrollRect list (UnityEngine.UI.LoopScrollRect and
// LoopVerticalScrollRect): it shows every index of the list, one cell each, cloned from cellPrefab under content, and
// sends each cell SendMessage("ScrollCellIndex", number) with the 1-based number it shows (index 0 gets 1), the way
// LevelCellButton reads it. Nothing is drawn, so there is no scrolling.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LoopScrollRect : UIBehaviour
    {
        public RectTransform content;
        public GameObject cellPrefab;
        public int totalCount;
        private readonly List<GameObject> m_Cells = new List<GameObject>();

        public void InitScroll(int count) => InitScroll(count, 0);

        public void InitScroll(int count, int offset)
        {
            totalCount = count;
            RefillScroll(offset);
        }

        /// <summary>Makes or removes cells to match totalCount and numbers every cell again.</summary>
        public void RefillScroll(int offset)
        {
            m_Cells.RemoveAll(c => c == null);
            while (m_Cells.Count > totalCount)
            {
                Destroy(m_Cells[m_Cells.Count - 1]);
                m_Cells.RemoveAt(m_Cells.Count - 1);
            }
            while (m_Cells.Count < totalCount)
            {
                GameObject cell = Instantiate(cellPrefab, content);
                cell.name = cellPrefab.name + " " + (m_Cells.Count + 1);
                cell.SetActive(true);
                m_Cells.Add(cell);
            }
            RefreshCells();
        }

        /// <summary>Sends every cell its number again, so it redraws from the current data.</summary>
        public void RefreshCells()
        {
            for (int i = 0; i < m_Cells.Count; i++)
            {
                m_Cells[i].SendMessage("ScrollCellIndex", i + 1);
            }
        }

        public void ClearCells()
        {
            foreach (GameObject cell in m_Cells)
            {
                Destroy(cell);
            }
            m_Cells.Clear();
            totalCount = 0;
        }
    }

    public class LoopVerticalScrollRect : LoopScrollRect
    {
    }
}
