/*
 * Builds a list of push-notification channel switches each time the popup opens. UpdateUI sets the
 * localized heading and then calls CreateItem(int) once per channel number, in the order written
 * there. Each row is cloned from itemPrefab under the grid and gets four things from that number:
 * its on/off state from NotificationManager, a localized title, a localized description, and the
 * number itself. GetTitle and GetDesc map the same numbers to I2 localization keys in two parallel
 * switches. Adding a channel therefore needs a case in both switches and a call in UpdateUI.
 */
using UnityEngine;

public class NotificationSettingPopup : UI.Popup {

    public UILabel title;
    public UIGrid grid;
    public UIScrollView scroll;

    public NotificationSettingItem itemPrefab;

	public NotificationSettingPopup()
{
}

	public void OnCloseHandler()
    {
        UI.UIManager.inst.ClosePopup(ID, null);
    }
	/// <summary>
	/// Instantiates itemPrefab as a child of the grid's GameObject and activates it, so the clone
	/// is shown whatever the prefab's own active state. The returned component belongs to the
	/// clone, not the prefab.
	/// </summary>
	private NotificationSettingItem CreateItem()
    {
        GameObject obj = NGUITools.AddChild(grid.gameObject, itemPrefab.gameObject);
        NGUITools.SetActive(obj, true);

        NotificationSettingItem item = obj.GetComponent<NotificationSettingItem>();
        return item;
    }
	/// <summary>
	/// Rows appear in call order, so channel 5 comes last even though its number is lower.
	/// </summary>
	private void UpdateUI()
    {
        title.text = I2.Loc.ScriptLocalization.Get("id_notification_title", true);
        //war
        CreateItem(1);
        //train
        CreateItem(2);
        //mail
        CreateItem(3);
        //alliance
        CreateItem(4);
        //alliance chat
        CreateItem(6);
        //gve
        CreateItem(7);
        //tower auction announcement
        CreateItem(8);
        //tower auction result
        CreateItem(10);
        //world auction
        CreateItem(11);
        //TowerCrystalMines
        CreateItem(5);
    }

    /// <summary>
    /// Fills one new row: its toggle state is read from NotificationManager first, then the texts
    /// for the same number. The number is also stored on the row as type.
    /// </summary>
    private void CreateItem(int type)
    {
        var item = CreateItem();
        item.Selected = GetSelected(type);
        item.title.text = GetTitle(type);
        item.desc.text = GetDesc(type);
        item.type = type;  
    }

    /// <summary>
    /// Maps a channel number to a localization key and returns the translated text. Numbers with no
    /// case, such as 9, keep an empty key.
    /// </summary>
    private string GetTitle(int type)
    {
        string ret = string.Empty;
        switch (type)
        {
            case 4://alliance
                ret = "notification_alliance_title";
                break;
            case 3://personal mail
                ret = "notification_mail_title";
                break;
            case 2://training
                ret = "notification_train_title";
                break;
            case 1://war
                ret = "notification_war_title";
                break;
            case 5://misc
                ret = "notification_misc_title";
                break;
            case 6://alliance chat
                ret = "notification_alliance_chat_title";
                break;
            case 7://gve
                ret = "notification_gve_title";
                break;
            case 8://tower auction
                ret = "notification_auction_title";
                break;
            case 10://world auction
                ret = "notification_world_auction_title";
                break;
            case 11:
                ret = "tower_name";
                break;
            default:
                break;
        }
        // The lookup comes after the switch, so every branch shares this single call.
        ret = I2.Loc.ScriptLocalization.Get(ret, true);
        return ret;
    }

    /// <summary>
    /// Uses the same numbers as GetTitle, so the two switches must be changed together.
    /// </summary>
    private string GetDesc(int type)
    {
        string ret = string.Empty;
        switch (type)
        {
            case 4://alliance
                ret = "notification_alliance_desc";
                break;
            case 3://personal mail
                ret = "notification_mail_desc";
                break;
            case 2://training
                ret = "notification_train_desc";
                break;
            case 1://war
                ret = "notification_war_desc";
                break;
            case 5://misc
                ret = "notification_misc_desc";
                break;
            case 6://alliance chat
                ret = "notification_alliance_chat_desc";
                break;
            case 7://gve
                ret = "notification_gve_desc";
                break;
            case 8://tower auction
                ret = "notification_auction_desc";
                break;
            case 10://world auction
                ret = "notification_world_auction_desc";
                break;
            case 11://TowerCrystalMines
                ret = "tower_crystal_mines_accept_notifications_description";
                break;
            default:
                break;
        }
        ret = I2.Loc.ScriptLocalization.Get(ret, true);
        return ret;
    }

    /// <summary>
    /// The stored setting lives in NotificationManager rather than in this popup, so each build
    /// shows its current value.
    /// </summary>
    private bool GetSelected(int value)
    {
        return NotificationManager.Instance.IsOpen(value);
    }

    /// <summary>
    /// The base opening runs before the rows are built.
    /// </summary>
    public override void OnOpen(UI.UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);

        UpdateUI();
    }

    public override void OnClose(UI.UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
    }
}
