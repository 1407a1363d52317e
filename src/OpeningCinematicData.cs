/*
 * Holds cinematic entries (name, text, clip) and a sequence that lists them.
 */
using UnityEngine;
using System.Collections.Generic;

public class OpeningCinematicData
{
	public string name;
	public string text;
	public string cinematicclip;
}

public class OpeningCinematicSequence
{
	public List<OpeningCinematicData> tData;
}
