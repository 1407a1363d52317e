/*
 * Shows one owned piece of equipment and what its next enhance level adds. The piece is read from
 * the bag's inventory by its item id, and its benefits from the bag's equipment property table at
 * the current and next levels. Draw fills the screen on show and again after each enhance the
 * server accepts. Gains passes only increased values to EquipmentBenefitChange.Describe, which
 * gives one coloured line per property.
 */
using System.Collections.Generic;
using DB;
using UI;

/// <summary>
/// The enhancing screen of one piece of the player's equipment (Parameter.selectedEquipmentItemID
/// in the Parameter.bagType bag): shows its icon, name and enhance level and what the next level
/// adds; the enhance button raises it one level.
/// </summary>
public class EquipmentEnhanceDlg : Dialog
{
    public class Parameter : Dialog.DialogParameter
    {
        public BagType bagType;
        public long selectedEquipmentItemID;
    }

    public UITexture equipmentIcon;
    public UILabel equipmentName;
    public UILabel enhanceLevel;
    public UILabel nextLevelBenefits;
    public UIButton enhanceButton;

    private Parameter _parameter;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        _parameter = orgParam as Parameter;
        Draw();
    }

    private void Draw()
    {
        InventoryItemData item = DBManager.inst.GetInventory(_parameter.bagType).GetMyItemByItemID(_parameter.selectedEquipmentItemID);
        ConfigEquipmentMainInfo equipment = item.equipment;
        BuilderFactory.Instance.HandyBuild(equipmentIcon, equipment.ImagePath, null);
        equipmentName.text = equipment.LocName;
        enhanceLevel.text = "+" + item.enhanced;
        ConfigEquipmentProperty properties = ConfigManager.inst.GetEquipmentProperty(_parameter.bagType);
        ConfigEquipmentPropertyInfo current = properties.GetDataByEquipIDAndEnhanceLevel(item.internalId, item.enhanced);
        ConfigEquipmentPropertyInfo next = properties.GetDataByEquipIDAndEnhanceLevel(item.internalId, item.enhanced + 1);
        // No property entry for the next level means the piece is at its top level, so the button
        // is disabled and the max-level text replaces the gains.
        enhanceButton.isEnabled = next != null;
        nextLevelBenefits.text = next == null ? Utils.XLAT("equipment_enhance_max_level") : EquipmentBenefitChange.Describe(Gains(current, next), new List<Benefits.BenefitValuePair>(), null, null);
    }

    /// <summary>
    /// What each property of the next level gives beyond the current level.
    /// </summary>
    private static List<Benefits.BenefitValuePair> Gains(ConfigEquipmentPropertyInfo current, ConfigEquipmentPropertyInfo next)
    {
        List<Benefits.BenefitValuePair> gains = next.benefits.GetBenefitsPairs(true);
        List<Benefits.BenefitValuePair> had = current == null ? new List<Benefits.BenefitValuePair>() : current.benefits.GetBenefitsPairs(true);
        foreach (Benefits.BenefitValuePair gain in gains)
            gain.value -= had.Find(pair => pair.internalID == gain.internalID) is Benefits.BenefitValuePair before ? before.value : 0;
        // Properties that do not rise are dropped, so Describe gets no zero or negative lines.
        return gains.FindAll(gain => gain.value > 0);
    }

    public void OnEnhanceClick()
    {
        EquipmentManager.Instance.Enhance(_parameter.bagType, _parameter.selectedEquipmentItemID, (ok, data) =>
        {
            if (!ok)
                return;
            UIManager.inst.toast.Show(Utils.XLAT("toast_equipment_enhance_success"), null, 3f);
            // Redraws from the inventory after success so the new level and its next step are
            // shown.
            Draw();
        });
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        BuilderFactory.Instance.Release(equipmentIcon);
        base.OnHide(orgParam);
    }
}
