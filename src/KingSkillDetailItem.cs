using UnityEngine;

/// <summary>
/// One requirement row (cost, cool-down, uses left, title) in the king skill popup.
/// </summary>
public class KingSkillDetailItem : MonoBehaviour
{
    [SerializeField] private UILabel _labelContext;

    public void SetContext(string context)
    {
        _labelContext.text = context;
    }
}
