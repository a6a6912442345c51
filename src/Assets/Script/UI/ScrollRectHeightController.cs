/*
 * Sizes a grid container's height from its item count so a scroll view covers every row.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 根据子Object个数和布局设置ScrollRect的高度
/// </summary>
public class ScrollRectHeightController : MonoBehaviour
{
    /// <summary>
    /// 需要存在GridLayoutGroup
    /// 根据子Object个数和布局设置ScrollRect的高度
    /// </summary>
    /// <param name="count">期望子Object个数</param>
    public void SetHeight(int count = -1)
    {
        GridLayoutGroup layoutGroup = GetComponent<GridLayoutGroup>();
        if (layoutGroup == null)
        {
            return;
        }

        float spacing = layoutGroup.spacing.y;
        float cell = layoutGroup.cellSize.y;

        int total;

        if (count < 0)
        {
            //-1则直接使用childCount
            total = transform.childCount;
        }
        else
        {
            total = count;
        }
        Vector2 size = GetComponent<RectTransform>().sizeDelta;
        // Rows are total divided by constraintCount, rounded up, and each row takes cell plus
        // spacing; for 5 items, constraintCount 2, cell 100 and spacing 10, that is 3 rows and a
        // height of 330. Width is left unchanged.
        if (total % layoutGroup.constraintCount == 0)
        {
            size.y = (cell + spacing) * total / layoutGroup.constraintCount;
        }
        else
        {
            size.y = (cell + spacing) * (total / layoutGroup.constraintCount + 1);
        }

        GetComponent<RectTransform>().sizeDelta = size; // Height * RowCount
    }
}
