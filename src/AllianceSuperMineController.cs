/// <summary>
/// On the model of the alliance super mine: see AllianceBuildingModelController.
/// </summary>
public class AllianceSuperMineController : AllianceBuildingModelController
{
}
