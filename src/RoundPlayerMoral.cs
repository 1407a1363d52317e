using UnityEngine;

/// <summary>
/// The player's own knight in a battle. It is not shown as a model; what happens to it is shown
/// as an effect over the battle stage, one at a time.
/// </summary>
public class RoundPlayerMoral : RoundPlayer
{
    private long _vfxId = VfxManager.INVALID_ID;

    public RoundPlayerMoral(long playerId) : base(playerId, Camp.Moral)
    {
    }

    /// <summary>
    /// Plays the effect of the path over the battle stage, in place of the one playing.
    /// </summary>
    public void PlayerVFX(string path)
    {
        StopVFX();
        DragonKnightController controller = DragonKnightSystem.Instance.Controller;
        if (controller == null || controller.BattleScene == null)
        {
            return;
        }
        _vfxId = VfxManager.Instance.CreateAndPlay(path, controller.BattleScene.transform);
    }

    public void StopVFX()
    {
        if (_vfxId != VfxManager.INVALID_ID)
        {
            VfxManager.Instance.Delete(_vfxId);
            _vfxId = VfxManager.INVALID_ID;
        }
    }
}
