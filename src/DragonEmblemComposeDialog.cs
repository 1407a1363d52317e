/*
 * Dialog holding the emblem tab bar, the list content and the essence counter. OnShow reads its
 * parameter if one is given, and otherwise keeps the values from the last show. It then selects
 * the tab, initialises the content, shows the essence total and loads the list for the selected
 * tab, attaching handlers only after that. OnHide detaches the handlers and disposes the content.
 * Each tab index is passed as the slot index, so each tab lists the emblems for one slot.
 */
using System.Collections.Generic;
using DB;
using UI;

public class DragonEmblemComposeDialog : Dialog
{
    public class Parameter : DialogParameter
    {
        // The index of element to show in tabbar
        // if(index == -1) => use default value
        public int index = -1;
        public long currentSelectInfoID = 0;
        public int slotIndex = -1;
    }

    public DragonEmblemComposeTabBar tabBar;
    public DragonEmblemComposeContent content;
    public UIButton buttonBack;
    public UILabel labelEssense;

    List<DragonEmblemComponentData> currentList;
    long currentSelectInfoID;
    /// <summary>
    /// Kept between shows, so reopening without a parameter returns to the last tab.
    /// </summary>
    int index = -1;
    int slotIndex = -1;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        if (orgParam != null)
        {
            var param = orgParam as Parameter;
            index = param.index;
            currentSelectInfoID = param.currentSelectInfoID;
            slotIndex = param.slotIndex;
        }

        // -1 means no preference and falls back to the first tab.
        if (index != -1)
        {
            tabBar.SelectedIndex = index;
        }
        else
        {
            tabBar.SelectedIndex = 0;
        }

        content.Init();

        //Essence
        OnUserDataChanged(PlayerData.inst.uid);

        HandleTabSelected(tabBar.SelectedIndex);

        // Attached after the first load, so OnSelectedHandler is still unset while SelectedIndex
        // is assigned above.
        AddEventHandler();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        RemoveEventHandler();

        content.Dispose();

        base.OnHide(orgParam);
    }

    void HandleTabSelected(int index)
    {
        var contentList = DragonEmblemManager.Instance.GetComponentDataList(this.tabBar.SelectedIndex);
        content.UpdateContent(contentList, this.tabBar.SelectedIndex);
        this.index = index;
    }

    void AddEventHandler()
    {
        tabBar.OnSelectedHandler = HandleTabSelected;

        // Removing before adding keeps a single subscription even if this runs twice without a
        // hide.
        DBManager.inst.DB_User.onDataChanged -= OnUserDataChanged;
        DBManager.inst.DB_User.onDataChanged += OnUserDataChanged;

        UIEventListener.Get(buttonBack.gameObject).onClick = OnBack;
    }

    void RemoveEventHandler()
    {
        UIEventListener.Get(buttonBack.gameObject).onClick = null;
        tabBar.OnSelectedHandler = null;
        DBManager.inst.DB_User.onDataChanged -= OnUserDataChanged;
    }
    

    void OnDragonDataChanged(long uid)
    {
        OnUserDataChanged(uid);
    }
    
    void OnUserDataChanged(long uid)
    {
        // Ignores changes to other users' data.
        if (uid != PlayerData.inst.uid) return;
        labelEssense.text = PlayerData.inst.userData.EmblemEssence.ToString();
    }


    public void OnHandbookClick()
    {
        UIManager.inst.OpenPopup("DragonEmblem/DragonEmblemHandbookPopup", null);
    }

    public void OnSmeltClick()
    {
        UIManager.inst.OpenDlg("DragonEmblem/DragonEmblemSmeltDlg");
    }

    void OnBack(UnityEngine.GameObject go)
    {
        // Back closes this dialog and opens the skill config dialog in its place.
        UIManager.inst.CloseDlg();
        UIManager.inst.OpenDlg("Dragon/DragonSkillConfigDialog");
    }
}
