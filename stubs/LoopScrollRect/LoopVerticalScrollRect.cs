// Stand-in for the endless scroll list plug-in (UnityEngine.UI): LoopVerticalScrollRect, one cell per index as its children
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class LoopVerticalScrollRect : ScrollRect
    {
        // The cell prefab, given where the list is set up.
        public GameObject cellPrefab;
        public int totalCount;

        readonly List<GameObject> cells = new List<GameObject>();

        // Makes or removes cells until there is one per index, then sends each its index.
        public void RefillCells(int startItem = 0)
        {
            while (cells.Count < totalCount) cells.Add(Instantiate(cellPrefab, transform));
            while (cells.Count > totalCount)
            {
                Destroy(cells[cells.Count - 1]);
                cells.RemoveAt(cells.Count - 1);
            }
            for (int i = 0; i < cells.Count; i++) cells[i].SendMessage("ScrollCellIndex", i);
        }
    }
}
