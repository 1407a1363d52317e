using DB;

/// <summary>
/// On the model of a fortress or turret: see AllianceBuildingModelController; in the alliance war
/// list it shows the fortress as it stands.
/// </summary>
public class AllianceFortressController : AllianceBuildingModelController
{
    /// <summary>
    /// The look of the fortress in the alliance war list: built or under construction.
    /// </summary>
    public void UpdateForWarList(AllianceFortressData fortressData)
    {
        SetBuilt(fortressData.IsComplete);
    }
}
