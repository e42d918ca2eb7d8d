using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[AddComponentMenu("Layout/Auto Grid Layout Group", 152)]
public class AutoGridLayout : GridLayoutGroup
{
    [SerializeField]
    private bool m_IsColumn = false;//开关检测

    [SerializeField]
    private int m_Column = 1;//列

    [SerializeField]
    private int m_Row = 1;//行

    public override void CalculateLayoutInputHorizontal()
    {
        base.CalculateLayoutInputHorizontal();

        float col = -1;
        float row = -1;

        // Chooses which count is fixed; the other follows from the child count.
        if (m_IsColumn)
        {
            col = m_Column;

            if (col <= 0)
            {
                col = 1;
            }

            // Dividing by a float keeps the fraction, so CeilToInt rounds up: 7 children in 3
            // columns give 3 rows; with no children there is still 1 row.
            row = Mathf.Max(1, Mathf.CeilToInt(transform.childCount / col));
        }
        else
        {
            row = m_Row;

            if (row <= 0)
            {
                row = 1;
            }

            col = Mathf.Max(1, Mathf.CeilToInt(transform.childCount / row));
        }

        // Space left for cells after gaps and padding.
        var cellY = rectTransform.rect.height - (row - 1) * spacing.y - (padding.top + padding.bottom);
        var cellX = rectTransform.rect.width - (col - 1) * spacing.x - (padding.right + padding.left);

        Vector2 size = new Vector2(cellX / col, cellY / row);

        cellSize = size;
    }
}
