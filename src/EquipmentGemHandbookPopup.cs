/*
 * Popup that shows either the gem handbook or the rune handbook, chosen by the slot type passed in
 * its Parameter. OnShow stores the slot type and calls UpdateUI, which hides both contents, then
 * sets the title and shows the one that matches. OnHide hides both again, and the close button
 * asks UIManager to close this popup by its ID.
 */
using UI;

public class EquipmentGemHandbookPopup : Popup
{
    public UILabel title;

    //For Handling HandBook Content for Lord and DK
    public GemHandbookContent gemhandbookContent;
    public RuneHandbookContent runeHandbookContent;

    GemConstant.SlotType slotType;

    #region Pop up Show and Hide Life Cyle

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        // On a missing parameter the error is logged, but slotType keeps its previous value and
        // UpdateUI still runs with it.
        if (null == param)
        {
            D.error("Parameter of EquipmentGemHandbookPopup can not be null !");
        }
        else
        {
            slotType = param.slotType;
        }
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        HideAllContent();
    }
    #endregion

    void UpdateUI()
    {
        // Hiding both contents first leaves at most one visible. A slot type other than these two
        // leaves both hidden and the title unchanged.
        HideAllContent();
        switch (slotType)
        {
            case GemConstant.SlotType.lord:
                title.text = Utils.XLAT("forge_armory_gemstone_display_title");
                gemhandbookContent.Show(slotType);
                break;
            case GemConstant.SlotType.dragon_knight:
                title.text = Utils.XLAT("forge_armory_dk_runestone_display_title");
                runeHandbookContent.Show(slotType);
                break;
        }
    }

    /// <summary>
    /// Either content may be unassigned in the prefab, so each is null-checked.
    /// </summary>
    void HideAllContent()
    {
        if (null != gemhandbookContent)
        {
            gemhandbookContent.Hide();
        }
        if (null != runeHandbookContent)
        {
            runeHandbookContent.Hide();
        }
    }

    public void OnCloseBtnClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public class Parameter : Popup.PopupParameter
    {
        public GemConstant.SlotType slotType;
    }
}
