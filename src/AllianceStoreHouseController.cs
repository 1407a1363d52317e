/// <summary>
/// On the model of the alliance warehouse: see AllianceBuildingModelController.
/// </summary>
public class AllianceStoreHouseController : AllianceBuildingModelController
{
}
