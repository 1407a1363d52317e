/*
 * Resizes this widget to cover the UIGrid found among its children, and resizes it again every
 * time that grid repositions. OnEnable finds the grid, subscribes CalcSize and sizes once.
 * OnDisable removes the subscription.
 */
using UnityEngine;

public class AutoResizeGridWidget : UIWidget
{
    private UIGrid boundGrid;

	void OnEnable ()
    {
        boundGrid = GetComponentInChildren<UIGrid>();
        if(boundGrid != null)
        {
            boundGrid.onReposition += this.CalcSize;
            CalcSize();
        }
        
	}

    void OnDisable()
    {
        if (boundGrid != null)
        {
            boundGrid.onReposition -= this.CalcSize;
        }
    }

    void CalcSize()
    {
        float x = boundGrid.transform.localScale.x;
        float y = boundGrid.transform.localScale.y;
        // Width always spans a full line of maxPerLine cells, whatever the child count. Both sizes
        // are scaled by the grid's local scale and truncated to int.
        this.width = (int)(x *  boundGrid.cellWidth * boundGrid.maxPerLine);
        // Rows are rounded up: 7 children at 3 per line give ceil(2.33) = 3 rows.
        int row = Mathf.CeilToInt((float)boundGrid.GetChildList().Count / (float)boundGrid.maxPerLine);
        this.height = (int)(y * boundGrid.cellHeight * row);
    }
}
