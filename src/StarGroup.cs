/*
 * Shows a row of star slots: maxCount slots in all, with the first startCount lit and the rest
 * dark. Slots come from a GameObjectPool that is set up on the first SetCount call, and every slot
 * goes back to the pool before each redraw. A call with the same lit count as the previous one
 * does nothing, even if maxCount has changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarGroup : MonoBehaviour 
{
    public GameObject multStars;
	public UILabel count;
    /// <summary>
    /// Starting at -1 makes sure the first SetCount call always draws.
    /// </summary>
    private int currentCount=-1;
    private List<GameObject> list = new List<GameObject>();
    private int MAX_STAR = 5;
    GameObjectPool pool = new GameObjectPool();
    public UIGrid grid;
    public StartSlotItem itemPrefab;
    List<StartSlotItem> _totals = new List<StartSlotItem>();
    private bool init = false;

    public void SetCount(int startCount,int maxCount=5)
    {
        if (!init)
        {
            init = true;
            pool.Initialize(this.itemPrefab.gameObject, this.gameObject);
        }
        if (currentCount == startCount)
        {
            return;
        }
        this.MAX_STAR = maxCount;
        Clear();
        currentCount = startCount;
        // Example: SetCount(2, 5) shows five slots and lights the first two.
        for (int i=0;i< this.MAX_STAR; i++)
        {
            var item=GetItem();
            item.Show();
            if (i < currentCount)
            {
                item.TakeOn();
            }
        }
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    private StartSlotItem GetItem()
    {
        // Slots are parented to grid, so grid must be assigned even though SetCount checks it for
        // null before repositioning.
        var go=pool.AddChild(grid.gameObject);
        go.SetActive(true);
        var item = go.GetComponent<StartSlotItem>();
        _totals.Add(item);
        return item;
    }

    private void Clear()
    {
        for (int i = 0; i < _totals.Count; i++)
        {
           pool.Release(_totals[i].gameObject);
        }
        _totals.Clear();
    }
}
