using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The boot as the player starts it: the start object holding GameEngine, the frame loop, and the
/// game-server stand-in on this machine, which the game finds through its server setting.
/// </summary>
public class BootTests : IDisposable
{
	const int Port = 18191;
	Process server;

	public BootTests()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "boot-test-" + Guid.NewGuid().ToString("N")));
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + Port + "/");
	}

	void StartServer()
	{
		ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameServer.exe") + "\" " + Port);
		start.UseShellExecute = false;
		start.RedirectStandardOutput = true;
		server = Process.Start(start);
		server.OutputDataReceived += (s, e) => { };
		server.BeginOutputReadLine();
		Assert.True(Until(() => Answers(), 20));
	}

	static bool Answers()
	{
		try
		{
			using (new TcpClient("127.0.0.1", Port))
				return true;
		}
		catch (SocketException)
		{
			return false;
		}
	}

	static bool Until(Func<bool> done, double seconds)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (watch.Elapsed.TotalSeconds < seconds)
		{
			if (done())
				return true;
			Thread.Sleep(10);
		}
		return false;
	}

	static bool RunFramesUntil(Func<bool> done, double seconds)
	{
		return Until(() =>
		{
			EngineHost.Frame();
			return done();
		}, seconds);
	}

	[Fact]
	public void WithNoServerTheBootOffersARetryThatThenLeadsToTheCity()
	{
		foreach (string name in new[] { "GameEngine", "OpeningCinematicManager", "TutorialManager" })
			UnityEngine.Object.Instantiate(Resources.Load<GameObject>(name)).name = name;

		Assert.True(RunFramesUntil(() => UnityEngine.Object.FindObjectOfType<MessageBoxWith1Button>() != null, 30));
		Assert.False(GameEngine.IsReady());

		StartServer();
		UnityEngine.Object.FindObjectOfType<MessageBoxWith1Button>().OnOkayPressed();

		// The opening film plays on a first start; a person skips it.
		Assert.True(RunFramesUntil(() => GameObject.Find("OpeningSkip") != null, 60));
		GameObject.Find("OpeningSkip").SendMessage("OnClick");
		Assert.True(RunFramesUntil(GameEngine.IsReady, 60));
		Assert.Equal(GameEngine.GameMode.CityMode, GameEngine.Instance.CurrentGameMode);
	}

	public void Dispose()
	{
		if (server != null && !server.HasExited)
			server.Kill();
	}
}
