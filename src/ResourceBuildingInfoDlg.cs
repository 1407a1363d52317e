/*
 * Shows a resource building's hourly output and storage. Each is the table value for its level
 * plus the difference to what the live building controller reports. The controller must be a
 * BuildingControllerResource; any other type yields null from the as-cast, and the first read of
 * GenerateSpeed throws.
 */
using UnityEngine;
using UI;

public class ResourceBuildingInfoDlg : BuildingInfoBaseDlg
{
    public UITexture texture1;
    public UILabel nameLabel1;
    public UILabel valueLabel1;
    public UITexture texture2;
    public UILabel nameLabel2;
    public UILabel valueLabel2;

    protected override void UpdateUI()
    {
        base.UpdateUI();
        BuildingInfo data = buildingInfo;
        long benefitID1 = 0;
        DB.DatabaseTools.UpdateData(data.Benefit_ID_1, out benefitID1);
        PropertyDefinition proTemp = ConfigManager.inst.DB_Properties[benefitID1];
        nameLabel1.text = proTemp.Name;
        BuilderFactory.Instance.HandyBuild(texture1, proTemp.ImagePath);
        double baseValue = data.GenerateInHour;
        BuildingControllerResource buildingController = CitadelSystem.inst.GetBuildControllerFromBuildingItem(buildingItem) as BuildingControllerResource;
        // GenerateSpeed is a per-second rate, so multiplying by 3600 gives an hourly figure.
        // Example: 0.5 per second is 1800 per hour, and against a base of 1500 the label shows a
        // grey 1500 and a green +300.
        float final = (float)buildingController.GenerateSpeed * 3600f;
        string prestring =  final >= baseValue ? "+" : "-";
        valueLabel1.text = "[B4B4B4]" + Utils.ConvertNumberToNormalString((long)baseValue) + "[-][54AE07]" + prestring + Utils.ConvertNumberToNormalString((long)System.Math.Abs(final - baseValue)) + "[-]";


        long benefitID2 = 0;
        DB.DatabaseTools.UpdateData(data.Benefit_ID_2, out benefitID2);
        PropertyDefinition proTemp2 = ConfigManager.inst.DB_Properties[benefitID2];
        nameLabel2.text = proTemp2.Name;
        BuilderFactory.Instance.HandyBuild(texture2, proTemp2.ImagePath);
        baseValue = data.Storage;
        // The storage row reuses baseValue, final and prestring, and takes its cap from
        // StorageMaxValue.
        final = (float)buildingController.StorageMaxValue;
        prestring = final >= baseValue ? "+" : "-";
        valueLabel2.text = "[B4B4B4]" + Utils.ConvertNumberToNormalString((long)baseValue) + "[-][54AE07]" + prestring + Utils.ConvertNumberToNormalString((long)System.Math.Abs(final - baseValue)) + "[-]";
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        BuilderFactory.Instance.Release((UIWidget)texture1);
        BuilderFactory.Instance.Release((UIWidget)texture2);
        base.OnClose(orgParam);
    }
}
