using UnityEngine;

/// <summary>
/// On the model of the alliance's dragon altar: the effect shown while the altar is at work.
/// Reset shows the plain altar.
/// </summary>
public class AllianceDragonAltarController : MonoBehaviour
{
    [SerializeField]
    private GameObject _workingEffect;

    public void Reset()
    {
        if (_workingEffect != null)
            _workingEffect.SetActive(false);
    }
}
