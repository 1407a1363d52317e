/// <summary>
/// On the model of the alliance portal: see AllianceBuildingModelController.
/// </summary>
public class AlliancePortalController : AllianceBuildingModelController
{
}
