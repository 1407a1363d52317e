using UnityEngine;

/// <summary>
/// The root of the dragon knight battle scene. It hands itself to DragonKnightSystem while it
/// exists, so battle code reaches the scene's audio, HUDs and battle stage through
/// DragonKnightSystem.Instance.Controller.
/// </summary>
public class DragonKnightController : MonoBehaviour
{
    public DragonKnightBattleAudio BattleAudio;

    public DragonKnightBattleHud BattleHud;

    public DragonKnightRoomHud RoomHud;

    public DragonKnightBattleScene BattleScene;

    void Awake()
    {
        DragonKnightSystem.Instance.Controller = this;
    }

    void OnDestroy()
    {
        if (DragonKnightSystem.Instance.Controller == this)
        {
            DragonKnightSystem.Instance.Controller = null;
        }
    }
}
