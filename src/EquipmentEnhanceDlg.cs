using DB;
using UI;

/// <summary>
/// The enhancing screen of one piece of the player's equipment (Parameter.selectedEquipmentItemID
/// in the Parameter.bagType bag): shows its icon, name and enhance level.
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

    private Parameter _parameter;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        _parameter = orgParam as Parameter;
        InventoryItemData item = DBManager.inst.GetInventory(_parameter.bagType).GetMyItemByItemID(_parameter.selectedEquipmentItemID);
        ConfigEquipmentMainInfo equipment = item.equipment;
        BuilderFactory.Instance.HandyBuild(equipmentIcon, equipment.ImagePath, null);
        equipmentName.text = equipment.LocName;
        enhanceLevel.text = "+" + item.enhanced;
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        BuilderFactory.Instance.Release(equipmentIcon);
        base.OnHide(orgParam);
    }
}
