using UnityEngine;

/// <summary>
/// The part of a war report that shows the dragon's skills; the reports place it in their prefabs.
/// No caller gives it data yet.
/// </summary>
public class DragonSkillForWarReportComponent : MonoBehaviour
{
}
