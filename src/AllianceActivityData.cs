/*
 * The alliance event: a round event played by the alliance. Besides the round data it holds the
 * alliance level the server fixed for the event; the step rewards are looked up by it.
 */
using DB;
using System.Collections;

public class AllianceActivityData : RoundActivityData
{
	const string ALLIANCE_LEVEL = "alliance_level";

	int _allianceLevel;

	public override void Decode(Hashtable source)
	{
		base.Decode(source);
		if (source == null)
			return;
		DatabaseTools.UpdateData(source, ALLIANCE_LEVEL, ref _allianceLevel);
	}

	public int AllianceLevel
	{
		get { return _allianceLevel; }
	}
}
