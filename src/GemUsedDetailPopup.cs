/*
 * Popup showing a gem item and its count, with a button that opens the matching armory. OnOpen
 * reads the item id and count and loads the item and gem configs. OnShow then fills the UI from
 * those configs, so OnOpen has to run first. The gem's slot type picks the texts, the button's
 * enabled state and, in OnGoToArmoryClicked, which treasury dialog opens.
 */
using UI;
using UnityEngine;

public class GemUsedDetailPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public long itemId;
        public long itemCount;
    }

    public UITexture _GemIcon;
    public UILabel _GemName;
    public UILabel _GemCount;
    public UILabel _ButtonDesc;
    public UILabel _Tips;
    public UIButton _ConfirmButton;
    private long itemId;
    private long itemCount;
    private ItemStaticInfo itemInfo;
    private ConfigEquipmentGemInfo gemConfig;
    public void OnGoToArmoryClicked()
    {
        // Lord gems open the hero-bag treasury; any other slot type opens the dragon knight
        // treasury. In both cases no gem is preselected.
        if (gemConfig.slotType == GemConstant.SlotType.lord)
        {
            var tmp = new EquipmentTreasuryDlg.Parameter();
            tmp.bagType = BagType.Hero;
            tmp.selectedGemId = 0;
            UIManager.inst.OpenDlg("Equipment/EquipmentTreasuryDlg", tmp);
        }
        else
        {
            var tmp = new EquipmentTreasuryDlg.Parameter();
            tmp.bagType = BagType.DragonKnight;
            tmp.selectedGemId = 0;
            UIManager.inst.OpenDlg("Equipment/DragonKnightEquipmentTreasuryDialog", tmp);
        }
        // The popup closes after the dialog has been opened.
        Close();
    }

    public void OnCloseClicked()
    {
        Close();
    }
    private void Close()
    {
        UIManager.inst.ClosePopup(ID);
    }

    private void InitUI()
    {
        BuilderFactory.Instance.HandyBuild(_GemIcon, gemConfig.IconPath, null);
        _GemName.text = itemInfo.LocName;
        _GemCount.text = itemCount.ToString();
        if (gemConfig.slotType == GemConstant.SlotType.lord)
        {
            _ButtonDesc.text = Utils.XLAT("forge_uppercase_go_to_armory_button");
            _Tips.text = Utils.XLAT("item_gemstone_lord_armory_description");
            // The button is enabled only if the city has a forge building.
            _ConfirmButton.isEnabled = CityManager.inst.GetBuildingFromType("forge") != null;
        }
        else
        {
            _ButtonDesc.text = Utils.XLAT("dragon_knight_go_to_armory_button");
            _Tips.text = Utils.XLAT("item_runestone_dk_armory_description");
            // The button is enabled only if the player has dragon knight data.
            _ConfirmButton.isEnabled = PlayerData.inst.dragonKnightData != null;
        }
    }

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        var param = orgParam as Parameter;
        // A missing parameter is logged, and the fields keep whatever values they held before.
        if (param == null)
        {
            D.error("GemUsedDetailPopup.Parameter is null");
            return;
        }
        itemId = param.itemId;
        itemCount = param.itemCount;
        itemInfo = ConfigManager.inst.DB_Items.GetItem(itemId);
        // Both configs are keyed by the same item id; InitUI and OnGoToArmoryClicked read
        // gemConfig.
        gemConfig = ConfigManager.inst.DB_EquipmentGem.GetDataByItemId(itemId);
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        InitUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
    }
}
