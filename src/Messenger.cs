using System;
using System.Collections.Generic;

/// <summary>
/// Game-wide message board: listeners are kept by message name until Cleanup drops them all
/// (MessengerHelper calls it when the game shuts down).
/// </summary>
public static class Messenger
{
	private static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	public static void Cleanup()
	{
		eventTable.Clear();
	}
}
