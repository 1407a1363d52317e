using UnityEngine;

/// <summary>
/// The stage of the dragon knight battle; its children are the attach points of the skill
/// effects aimed at the scene, and it carries the prefab of the bar shown over each fighter.
/// </summary>
public class DragonKnightBattleScene : MonoBehaviour
{
    public GameObject PlayerHudPrefab;
}
