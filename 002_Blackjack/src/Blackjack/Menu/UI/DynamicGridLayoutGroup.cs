using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Menu.UI
{
    /// <summary>
    /// A grid whose cells are resized so that a given number of them fills its rectangle, in
    /// the set number of rows.
    /// </summary>
    public class DynamicGridLayoutGroup : GridLayoutGroup
    {
        [SerializeField] private int rows = 1;

        public void SetNumCells(int numCells)
        {
            int columns = Mathf.CeilToInt(numCells / (float)rows);
            Rect area = ((RectTransform)transform).rect;

            float width = (area.width - padding.left - padding.right - spacing.x * (columns - 1)) / columns;
            float height = (area.height - padding.top - padding.bottom - spacing.y * (rows - 1)) / rows;
            cellSize = new Vector2(width, height);
        }
    }
}
