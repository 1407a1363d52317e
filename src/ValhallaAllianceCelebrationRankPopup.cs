/*
 * Shows contribution rankings in two tabs, this week and all time, and each tab is backed by its
 * own CelebrationRankPageContainer. Opening the popup localizes the labels, attaches the tab
 * handler and selects index 0. Closing detaches the handler and hides both pages. The handler is
 * attached before UpdateUI sets the default tab, so a selection event raised by that change
 * reaches it.
 */
using UnityEngine;
using UI;
using I2.Loc;

public class ValhallaAllianceCelebrationRankPopup : Popup
{
    private const string WEEK = "id_this_week";
    private const string HISTORY = "id_history";
    private const string RANK = "alliance_hero_hall_contributions_rankings_name";
    public UILabel title;
    public UILabel currentTabLabel;
    public UILabel historyTabLabel;
    public UILabel weekPreLabel;
    public UILabel historyPreLabel;
    public UIButtonBar buttonBar;
    public CelebrationRankPageContainer weekRank;
    public CelebrationRankPageContainer historyRank;

    #region Event
    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        buttonBar.OnSelectedHandler += OnToggleButtonClicked;
        UpdateUI();
    }
    #endregion

    #region Function
    private void UpdateUI()
    {
        this.title.text = ScriptLocalization.Get(RANK, true);
        // The tab label and the label in front of the page share one localized string.
        this.currentTabLabel.text = this.weekPreLabel.text = ScriptLocalization.Get(WEEK, true);
        this.historyTabLabel.text = this.historyPreLabel.text = ScriptLocalization.Get(HISTORY, true);

        this.SetFirstDefaultSelect();
    }
    private void SetFirstDefaultSelect()
    {
        this.buttonBar.SelectedIndex = 0;
    }
    /// <summary>
    /// Each case hides the other page before showing its own, so only one page is visible. Any
    /// index other than 0 or 1 changes nothing.
    /// </summary>
    public void OnToggleButtonClicked(int index)
    {
        switch (index)
        {
            case 0:
                this.historyRank.Hide();
                this.weekRank.Show(RankType.Week);
                break;
            case 1:
                this.weekRank.Hide();
                this.historyRank.Show(RankType.History);
                break;
        }
    }
    public void OnCloseBtnClicked()
    {
        UIManager.inst.ClosePopup(this.ID);
    }
    #endregion

    #region Close
    /// <summary>
    /// Pairs with the subscription in OnOpen. Without it, each reopen would add another handler to
    /// the same button bar.
    /// </summary>
    public override void OnClose(UIControler.UIParameter orgParam)
    {
        this.buttonBar.OnSelectedHandler -= OnToggleButtonClicked;
        this.weekRank.Hide();
        this.historyRank.Hide();
    }
    #endregion
}
