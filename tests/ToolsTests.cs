/*
 * Checks two debug tools: releasing F2 toggles the BoxCollider of DebugMenu2, and the console
 * served over HTTP on RunningGame.ConsolePort runs a command and records it.
 */
using System.Net;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class ToolsTests
{
	public ToolsTests(RunningGame game)
	{
	}

	[Fact]
	public void ReleasingF2TogglesTheDebugMenuTakingClicks()
	{
		BoxCollider collider = Object.FindObjectOfType<DebugMenu2>().GetComponent<BoxCollider>();
		EngineHost.ReleaseKey(KeyCode.F2);
		EngineHost.Frame();
		// The state after the first release is kept. The second release must flip it, and the
		// extra frame checks it stays flipped instead of toggling on its own.
		bool shown = collider.enabled;
		EngineHost.ReleaseKey(KeyCode.F2);
		EngineHost.Frame();
		Assert.NotEqual(shown, collider.enabled);
		EngineHost.Frame();
		Assert.NotEqual(shown, collider.enabled);
	}

	[Fact]
	public void ACommandSentToTheConsoleOverHttpShowsInItsOutput()
	{
		using (WebClient client = new WebClient())
		{
			string root = "http://127.0.0.1:" + RunningGame.ConsolePort + "/console/";
			// The run response is ignored. The unknown command's message is read from "out", and
			// history entry 0 must be the command just sent.
			client.DownloadString(root + "run?command=nosuch");
			Assert.Contains("Unknown command: nosuch", client.DownloadString(root + "out"));
			Assert.Equal("nosuch", client.DownloadString(root + "commandHistory?index=0"));
		}
	}
}
