/*
 * Lays out children of a UITable in rows that wrap by width. Each child occupies its bounds width
 * plus twice padding.x, and a new row starts when the next child would push the row past Xbound.
 * Reposition replaces the table's own layout with this method, then keeps the table within its
 * panel and raises onReposition.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIDiv : UITable
{
    /// <summary>
    /// Wrap width in local units. It is compared against the accumulated row width, padding
    /// included.
    /// </summary>
    public int Xbound = 500;

    /// <summary>
    /// Output that holds the row count of the last layout. It is reset to 1 at the start of each
    /// layout.
    /// </summary>
    public int rows = 1;
    protected override void RepositionVariableSize(List<Transform> children)
    {
        // First pass -- determine the size of each row if wrapping is enabled
        rows = 1;
        float rowW1 = 0f;
        float rowY = 0f;
        float maxRowHeight = 0f;
        Bounds[] bounds = new Bounds[children.Count];
        int row = 0;
        int col = 0;

        for (int i = 0, imax = children.Count; i < imax; ++i)
        {
            Transform t = children[i];

            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, !hideInactive);
            Vector3 ls = t.localScale;
            // Bounds are scaled by each child's local scale, so scaled children wrap by their
            // visible size.
            b.min = Vector3.Scale(b.min, ls);
            b.max = Vector3.Scale(b.max, ls);
            bounds[i] = b;

            if (++col >= columns && columns > 0)
            {
                col = 0;
                ++row;
            }
        }
        row = 0;
        col = 0;

        // Second pass -- position all objects
        
        Vector2 pivotOffset = NGUIMath.GetPivotOffset(cellAlignment);

        for (int i = 0, imax = children.Count; i < imax; ++i)
        {
            Transform t = children[i];
            Bounds b = bounds[i];
            
            Bounds br = b;
            Bounds bc = b;
            // rowW1 > 0 means the first child of a row never wraps, even if it is wider than
            // Xbound. Example with Xbound 500, padding.x 5 and three 200-wide children: the
            // running widths are 210 and then 420, and the third child (420 + 210 > 500) starts
            // row 2.
            if (rowW1 > 0f && rowW1 + br.size.x + padding.x * 2f > Xbound)
            {
                col = 0;
                ++row;
                ++rows;
                rowW1 = 0f;

                // The next row is placed below the tallest child of the finished row, plus twice
                // padding.y.
                rowY += maxRowHeight + padding.y * 2f;

                Vector3 pos0 = t.localPosition;
                pos0.x = rowW1 + b.extents.x - b.center.x;
                pos0.x -= Mathf.Lerp(0f, (b.max.x - b.min.x) - (br.max.x - br.min.x), pivotOffset.x) - padding.x;
                
                // With Direction.Down, rows go toward negative y. Otherwise they stack upward.
                if ((int)direction == (int)Direction.Down)
                {
                    pos0.y = -rowY - b.extents.y - b.center.y;
                    pos0.y += Mathf.Lerp((b.max.y - b.min.y) - (bc.max.y - bc.min.y), 0f, pivotOffset.y) - padding.y;
                }
                else
                {
                    pos0.y = rowY + b.extents.y - b.center.y;
                    pos0.y -= Mathf.Lerp(0f, (b.max.y - b.min.y) - (bc.max.y - bc.min.y), pivotOffset.y) - padding.y;
                }
                t.localPosition = pos0;
                
                rowW1 += br.size.x + padding.x * 2f;
                // Starts the new row's height from the child that opened it.
                maxRowHeight = bounds[i].size.y;
            }
            else
            {
                Vector3 pos0 = t.localPosition;
                pos0.x = rowW1 + b.extents.x - b.center.x;
                pos0.x -= Mathf.Lerp(0f, (b.max.x - b.min.x) - (br.max.x - br.min.x), pivotOffset.x) - padding.x;
                if ((int)direction == (int)Direction.Down)
                {
                    pos0.y = -rowY - b.extents.y - b.center.y;
                    pos0.y += Mathf.Lerp((b.max.y - b.min.y) - (bc.max.y - bc.min.y), 0f, pivotOffset.y) - padding.y;
                }
                else
                {
                    pos0.y = rowY + b.extents.y - b.center.y;
                    pos0.y -= Mathf.Lerp(0f, (b.max.y - b.min.y) - (bc.max.y - bc.min.y), pivotOffset.y) - padding.y;
                }
                t.localPosition = pos0;

                // Advance the column
                rowW1 += br.size.x + padding.x * 2f;

                maxRowHeight = Mathf.Max(maxRowHeight, bounds[i].size.y);
            }
        }

        // Apply the pivot offset if needed
        if (pivot != UIWidget.Pivot.TopLeft)
        {
            pivotOffset = NGUIMath.GetPivotOffset(pivot);

            float width;
            float height;

            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
            width = Mathf.Lerp(0f, b.size.x, pivotOffset.x);
            height = Mathf.Lerp(-b.size.y, 0f, pivotOffset.y);

            Transform myTrans = transform;

            for (int i = 0; i < myTrans.childCount; ++i)
            {
                Transform t = myTrans.GetChild(i);
                SpringPosition sp = t.GetComponent<SpringPosition>();

                // Children with a SpringPosition have their target shifted instead, so their
                // animation ends at the pivot-adjusted spot.
                if (sp != null)
                {
                    sp.target.x -= width;
                    sp.target.y -= height;
                }
                else
                {
                    Vector3 pos = t.localPosition;
                    pos.x -= width;
                    pos.y -= height;
                    t.localPosition = pos;
                }
            }
        }
    }

    [ContextMenu("Execute")]
    public override void Reposition()
    {
        // Initializes lazily, and only while playing and active.
        if (Application.isPlaying && !mInitDone && NGUITools.GetActive(this))
        {
            Init();
        }

        // Clears the pending request so the base table does not lay out again on its own.
        mReposition = false;
        
        // Cache the transform
        Transform myTrans = transform;
        
        // Get a sorted list of children
        List<Transform> ch = GetChildList();

        // Position the children
        if (ch.Count > 0)
        {
            // With no children, no layout runs and rows keeps its previous value.
            RepositionVariableSize(ch);
        }
        
        if (keepWithinPanel && mPanel != null)
        {
            // Pulls the table back inside the panel, then refreshes the scroll bars of that
            // panel's scroll view.
            mPanel.ConstrainTargetToBounds(myTrans, true);
            var sv = mPanel.GetComponent<UIScrollView>();
            if (sv != null) sv.UpdateScrollbars(true);
        }
        
        if (onReposition != null) onReposition();
    }
    
    
}
