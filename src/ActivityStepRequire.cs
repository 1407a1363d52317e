/*
 * Fills a grid with one text row per requirement of the current time-limit event round, then
 * resets the scroll once.
 */
using UnityEngine;

public class ActivityStepRequire : MonoBehaviour
{
    public Icon requireRender;
    public UIGrid grid;
    public UIScrollView scrollView;
    private bool inited = false;
    
    public void UpdatUI(long mainInternalID)
    {
        // Only the first call builds the list; later calls are ignored.
        if (inited)
            return;
        ClearGrid();
        // The requirements come from the current time-limit event's current round sub-config, not
        // from the argument.
        var infos = ConfigManager.inst.DB_ActivityRequirement.GetCurrentRequirementInfo(ActivityManager.Intance.CurrentTimeLimitActivity.CurrentRound.ActivitySubConfigID);
        for (int i = 0; i < infos.Count; i++)
        {
            GameObject obj = NGUITools.AddChild(grid.gameObject, requireRender.gameObject);
            obj.SetActive(true);
            // Each row carries only the description; it has no image and an empty second line.
            obj.GetComponent<Icon>().FeedData(new IconData(null, new string[2] { infos[i].Description, string.Empty }));
        }
        grid.Reposition();
        Utils.ExecuteInSecs(0.01f, () =>
        {
            scrollView.ResetPosition();
        });
        inited = true;
    }

    private void ClearGrid()
    {
        UIUtils.CleanGrid(grid);
    }
}
