/// <summary>
/// On the model of the alliance hospital: see AllianceBuildingModelController.
/// </summary>
public class AllianceHospitalController : AllianceBuildingModelController
{
}
