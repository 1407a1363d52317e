/*
 * Fills one alliance reward row and reports clicks on it. FeedData stores the row data and redraws
 * at once. UpdateUI sets the reward name and "assigned to" text, resolves the player from the
 * local user table, and passes the item and count to itemRender. Select only shows or hides the
 * highlight object. OnClick hands the row itself to OnClickedHandler, so the owning list can tell
 * which row was picked.
 */
using System;
using UnityEngine;
using DB;

public class AllianceRewardItemRender : MonoBehaviour
{
    private const string ASSIGNED_TO = "alliance_warfare_assigned_to";
    private const string NO_BODY = "alliance_warfare_nobody";
    /// <summary>
    /// Name colours are passed to Utils.GetColorFromHex: the bright one for a known player, the
    /// grey one for nobody or an unknown user.
    /// </summary>
    private const uint NAME_BIRGHT = 0xFFDC9F;
    private const uint NAME_GREY = 0x787878;
    public UILabel rewardName;
    public UILabel distribute;
    public UILabel playerName;
    public GameObject selected;
    public IAPDailyRewardItemRender itemRender;
    public Action<AllianceRewardItemRender> OnClickedHandler;
    private AllianceRewardItemData data;

    public AllianceRewardItemData Data
    {
        get { return data; }
    }

    public void FeedData(AllianceRewardItemData data)
    {
        this.data = data;
        UpdateUI();
    }

    private void UpdateUI()
    {
        // A null itemInfo leaves the reward name empty.
        rewardName.text = data.itemInfo != null ? data.itemInfo.LocName : string.Empty;
        distribute.text = Utils.XLAT(ASSIGNED_TO);

        // A uid of 0 means no player holds this reward yet, so the "nobody" text is shown in grey.
        if (data.uid == 0)
        {
            playerName.text = Utils.XLAT(NO_BODY);
            playerName.color = Utils.GetColorFromHex(NAME_GREY);
        }
        else
        {
            var userData = DBManager.inst.DB_User.Get(data.uid);
            // If the user is not in the local DB, the name is cleared so no earlier name remains.
            if (userData != null)
            {
                playerName.text = userData.userName;
                playerName.color = Utils.GetColorFromHex(NAME_BIRGHT);
            }
            else
            {
                playerName.text = string.Empty;
                playerName.color = Utils.GetColorFromHex(NAME_GREY);
            }
        }

        if (data.itemInfo != null)
        {
            itemRender.SetData(data.itemInfo, data.count);
        }
    }

    public bool Select
    {
        // Write-only; there is no getter, so selection state is tracked by whoever sets it.
        set { NGUITools.SetActive(selected, value); }
    }

    /// <summary>
    /// NGUI calls OnClick on components of the clicked object; with no handler set the click is
    /// ignored.
    /// </summary>
    public void OnClick()
    {
        if (OnClickedHandler != null)
        {
            OnClickedHandler(this);
        }
    }
}
