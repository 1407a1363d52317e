/// <summary>
/// On the model of the alliance valhalla: see AllianceBuildingModelController.
/// </summary>
public class AllianceValhallaController : AllianceBuildingModelController
{
}
