using DB;
using UnityEngine;

/// <summary>
/// On the model of a fortress or turret: shows the building as built or still under construction.
/// Reset shows it built, as a preview of a building to place.
/// </summary>
public class AllianceFortressController : MonoBehaviour
{
    [SerializeField]
    private GameObject _built;
    [SerializeField]
    private GameObject _underConstruction;

    public void Reset()
    {
        SetBuilt(true);
    }

    /// <summary>
    /// The look of the fortress in the alliance war list: built or under construction.
    /// </summary>
    public void UpdateForWarList(AllianceFortressData fortressData)
    {
        SetBuilt(fortressData.IsComplete);
    }

    private void SetBuilt(bool built)
    {
        if (_built != null)
            _built.SetActive(built);
        if (_underConstruction != null)
            _underConstruction.SetActive(!built);
    }
}
