using UnityEngine;

/// <summary>
/// On the model of an alliance building: shows the building as built or still under construction.
/// Reset shows it built, as a preview of a building to place.
/// </summary>
public class AllianceBuildingModelController : MonoBehaviour
{
    [SerializeField]
    private GameObject _built;
    [SerializeField]
    private GameObject _underConstruction;

    public void Reset()
    {
        SetBuilt(true);
    }

    protected void SetBuilt(bool built)
    {
        if (_built != null)
            _built.SetActive(built);
        if (_underConstruction != null)
            _underConstruction.SetActive(!built);
    }
}
