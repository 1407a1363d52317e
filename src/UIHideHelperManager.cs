/*
 * A lazily created shared instance that broadcasts Show, Hide, QuickShow or QuickHide to every
 * registered UIHideHelper. RemoveHelper only flags and queues a helper, and each broadcast first
 * calls UpdateList to drop flagged helpers. As a result, no removal changes the list while a
 * broadcast loops over it.
 */
using System.Collections.Generic;
public class UIHideHelperManager
{
	private List<UIHideHelper> allUIHelpers = new List<UIHideHelper>();
	private List<UIHideHelper> allDeleting = new List<UIHideHelper>();

    private static UIHideHelperManager m_Inst = null;
    public static UIHideHelperManager Instance
    {
        get
        {
            if (m_Inst == null)
                m_Inst = new UIHideHelperManager();
            return m_Inst;
        }
    }

	public void ShowHudUI()
	{
		UpdateList ();
		foreach(var ui in allUIHelpers)
		{
			ui.Show();
		}
	}

	public void HideHudUI()
	{
		UpdateList ();
		foreach(var ui in allUIHelpers)
		{
			ui.Hide();
		}
	}
		
	public void AddHelper(UIHideHelper helper)
	{
		RemoveHelper(helper);
		allUIHelpers.Add (helper);
		helper.NeedRemove = false;
	}
	
	public void RemoveHelper(UIHideHelper helper)
	{
		allDeleting.Add(helper);
		helper.NeedRemove = true;
	}

	public void BackToOriginal()
	{
		UpdateList ();
		foreach(var ui in allUIHelpers)
		{
			ui.QuickShow();
		}
	}

	public void QuickHide()
	{
		UpdateList ();
		foreach(var ui in allUIHelpers)
		{
			ui.QuickHide();
		}
	}
		
	void UpdateList()
	{
		if(allDeleting.Count>0)
		{
			// The sweep filters by each helper's flag, so a helper re-added after removal keeps
			// its place.
			allUIHelpers.RemoveAll(cur=>cur.NeedRemove);
			allDeleting.Clear();
		}
	}
}
