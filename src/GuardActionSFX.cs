/*
 * Sound action for guard events. Decode reads the clip URI, and Process plays it once, without
 * looping, through the battle audio, but only while the game is running and a controller and
 * player exist.
 */
using System.Collections;
using UnityEngine;

public class GuardActionSFX : GuardAction
{
	public string                   URI;

    public override void Decode(GameObject go, object orgData)
    {
        base.Decode(go, orgData);

        var data    = orgData as Hashtable;
        DB.DatabaseTools.UpdateData(data, "URI", ref URI);
    }

    public override void Process(RoundPlayer player)
    {
        base.Process(player);

        if (Application.isPlaying && null != DragonKnightSystem.Instance.Controller && null != player) {
            DragonKnightSystem.Instance.Controller.BattleAudio.Play(URI, false);
        }
    }
}
