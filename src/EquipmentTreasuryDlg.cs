/*
 * Treasury dialog that lists the player's forge items on five tabs: scroll fragments, scrolls,
 * equipment, gems and materials. OnShow copies the bag type and any preselected ids from its
 * Parameter, then Init picks the opening tab, labels the handbook button and builds that tab's
 * content. HandleTabSelected hides and disposes every content before it shows and initializes the
 * chosen one, so only one content is live at a time. OnHide disposes and unhooks the handlers, and
 * the handbook button opens the gem or rune handbook popup for the dialog's bag type.
 */
using UnityEngine;
using DB;
using UI;

/// <summary>
/// Usage:
/// Dlg used to render the Equipment tool in playe's inventory.
/// 1. Use to show all items player have in gear inventory; 
/// </summary>
public class EquipmentTreasuryDlg : Dialog
{
    public class Parameter : UI.Dialog.DialogParameter
    {
        /// <summary>
        /// A value of -1 means nothing is preselected for that tab.
        /// </summary>
        public int selcetedChipInfoID = -1;
        public long selectedEquipmentID = -1;
        public int selectedGemId = -1;
        public BagType bagType;
    }
    public EquipmentTreasuryTabBar tabBar;

    public EquipmentContent equipmentContent;
    public ScrollContent scrollContent;
    public ScrollChipContent scrollChipContent;
    public MaterialContent materialContent;
    public GemContent gemContent;
    public UIButton gemHandbookBtn;
    public UILabel gemHandbookLabel;

    private int currentSelectedIndex;
    private BagType bagType;
    private int selcetedChipInfoID = -1;
    private long selectedEquipmentID = -1;
    private int selectedGemId = -1;

    public void Init()
    {
        // Equipment takes precedence over a gem. If neither is set, the tab from the previous
        // showing is kept, which is 0 (scroll fragments) on the first show. A preselected chip
        // alone does not switch tabs.
        if(selectedEquipmentID != -1)
        {
            this.currentSelectedIndex = 2;
        }
        else if(selectedGemId != -1)
        {
            this.currentSelectedIndex = 3;
        }
        this.tabBar.SelectedIndex = this.currentSelectedIndex;
        UpdateHandbookBtnLabel();
        // The tab bar's callback is unset at this point, both initially and after Dispose, so the
        // content is built by this explicit call rather than by the bar.
        HandleTabSelected(currentSelectedIndex);
        AddEventHandler();

        // Stores 1 under this key through SetIntByUid every time the dialog initializes.
        PlayerPrefsEx.SetIntByUid("building_forge_box_highlight", 1);
    }

    public void Dispose()
    {
        RemoveEventHandler();
        this.equipmentContent.Dispose();
        this.scrollContent.Dispose();
        this.scrollChipContent.Dispose();
        this.materialContent.Dispose();
        this.gemContent.Dispose();
    }

    void HandleTabSelected(int index)
    {
        // Stored so a later Init without preselected ids reopens this tab.
        currentSelectedIndex = index;
        this.equipmentContent.gameObject.SetActive(false);
        this.scrollContent.gameObject.SetActive(false);
        this.scrollChipContent.gameObject.SetActive(false);
        this.materialContent.gameObject.SetActive(false);
        this.gemContent.gameObject.SetActive(false);
        if (gemHandbookBtn)
        {
            gemHandbookBtn.gameObject.SetActive(false);
        }
        // Every content is disposed, not only the visible one, so switching tabs always rebuilds
        // the chosen content from scratch.
        this.equipmentContent.Dispose();
        this.scrollContent.Dispose();
        this.scrollChipContent.Dispose();
        this.materialContent.Dispose();
        this.gemContent.Dispose();

        // An index outside 0 to 4 leaves every content hidden.
        switch(index)
        {
            // scroll chip
            case 0:
                this.scrollChipContent.gameObject.SetActive(true);
                this.scrollChipContent.Init(bagType, selcetedChipInfoID);
                break;
            // scroll
            case 1:
                this.scrollContent.gameObject.SetActive(true);
                this.scrollContent.Init(bagType);
                break;
            //equipment
            case 2:
                this.equipmentContent.gameObject.SetActive(true);
                this.equipmentContent.Init(bagType, selectedEquipmentID);
                break;
            //gem
            case 3:
                this.gemContent.gameObject.SetActive(true);
                this.gemContent.Init(bagType, selectedGemId);
                // The handbook button is shown only on the gem tab.
                if (gemHandbookBtn)
                {
                    gemHandbookBtn.gameObject.SetActive(true);
                }
				break;
            //material
            case 4:
                this.materialContent.gameObject.SetActive(true);
                this.materialContent.Init(bagType);
                break;



        }
    }

    void AddEventHandler()
    {
        this.tabBar.OnSelectedHandler = HandleTabSelected;
        DBManager.inst.DB_Item.onDataChanged += OnConsumableCountChanged; 
    }

    void RemoveEventHandler()
    {
        this.tabBar.OnSelectedHandler = null;
        DBManager.inst.DB_Item.onDataChanged -= OnConsumableCountChanged; 
    }
    void OnConsumableCountChanged(long itemId)
    {
    }

    public override void OnShow(UI.UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // With a null parameter the previous selection and bag type are kept. A non-null parameter
        // must be this Parameter type, or the casts yield null.
        if (null != orgParam)
        {
            selcetedChipInfoID = (orgParam as Parameter).selcetedChipInfoID;
            selectedEquipmentID = (orgParam as Parameter).selectedEquipmentID;
            selectedGemId = (orgParam as Parameter).selectedGemId;
            bagType = (orgParam as Parameter).bagType;
        }
        Init();
    }
    void UpdateHandbookBtnLabel()
    {
        if(null != gemHandbookLabel)
        {
            // Bag types other than Hero and DragonKnight leave the label text as it is.
            switch (bagType)
            {
                case BagType.Hero:
                    gemHandbookLabel.text = Utils.XLAT("forge_armory_gemstone_display_title");
                    break;
                case BagType.DragonKnight:
                    gemHandbookLabel.text = Utils.XLAT("forge_armory_dk_runestone_display_title");
                    break;
            }
        }
    }

    public override void OnHide(UI.UIControler.UIParameter orgParam)
    {
        // Disposes before base.OnHide, so the handlers are removed while the dialog is still being
        // hidden.
        Dispose();
        base.OnHide(orgParam);
    }

    /// <summary>
    /// Switches to the scroll tab, then after 0.1 seconds asks the scroll content to focus the
    /// given scroll, so the request runs after the tab switch.
    /// </summary>
    public void ViewScroll(long targetSelectInfoID)
    {
        this.tabBar.SelectedIndex = 1;
        Utils.ExecuteInSecs(0.1f, delegate ()
        {
            this.scrollContent.ViewScroll(targetSelectInfoID);
        });
    }

    public void OnGemHandbookBtnClicked()
    {
        EquipmentGemHandbookPopup.Parameter param = new EquipmentGemHandbookPopup.Parameter();
        // Hero maps to lord and DragonKnight to dragon_knight. Any other bag type leaves the slot
        // type at its default, and the popup then shows neither content.
        switch (bagType)
        {
            case BagType.Hero:
                param.slotType = GemConstant.SlotType.lord;
                break;
            case BagType.DragonKnight:
                param.slotType = GemConstant.SlotType.dragon_knight;
                break;
        }
        UIManager.inst.OpenPopup("Gem/EquipGemHandbookPopup", param);
    }
}
