using System;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The game as the player starts it, once for the tests that need it running: the start object
/// holding GameEngine, the frame loop, and the game-server stand-in on this machine, which the game
/// finds through its server setting. The server is started only after the boot has met its absence.
/// </summary>
public class RunningGame : IDisposable
{
	/// <summary>A free port of this machine, so that several test runs can go at once.</summary>
	public static readonly int Port = FreePort();
	public static readonly int ConsolePort = FreePort();
	Process server;

	/// <summary>Whether, with no server, the boot offered the retry popup and stayed not ready.</summary>
	public readonly bool RetryOfferedWithNoServer;

	public RunningGame()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "boot-test-" + Guid.NewGuid().ToString("N")));
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + Port + "/");
		Environment.SetEnvironmentVariable("CONSOLE_PORT", ConsolePort.ToString());
		foreach (string name in new[] { "GameEngine", "OpeningCinematicManager", "TutorialManager", "PrefabManagerEx", "DebugMenu", "Console" })
			UnityEngine.Object.Instantiate(Resources.Load<GameObject>(name)).name = name;

		RetryOfferedWithNoServer = RunFramesUntil(() => UnityEngine.Object.FindObjectOfType<MessageBoxWith1Button>() != null, 30) && !GameEngine.IsReady();

		server = StartServer(Port);
		// The retry popup's OK runs its callback: the boot tries again.
		Tap("m_OkayButton");

		// The opening film plays on a first start; a person skips it.
		RunFramesUntil(() => GameObject.Find("OpeningSkip") != null, 60);
		GameObject.Find("OpeningSkip").SendMessage("OnClick");
		RunFramesUntil(GameEngine.IsReady, 60);
	}

	/// <summary>The game-server stand-in beside the tests, on that port of this machine, once it answers.</summary>
	internal static Process StartServer(int port)
	{
		ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameServer.exe") + "\" " + port);
		start.UseShellExecute = false;
		start.RedirectStandardOutput = true;
		Process server = Process.Start(start);
		server.OutputDataReceived += (s, e) => { };
		server.BeginOutputReadLine();
		Until(() => Answers(port), 20);
		return server;
	}

	internal static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	static bool Answers(int port)
	{
		try
		{
			using (new TcpClient("127.0.0.1", port))
				return true;
		}
		catch (SocketException)
		{
			return false;
		}
	}

	/// <summary>What the server answers to a call, as a client would send it.</summary>
	public string Call(string cls, string method)
	{
		using (WebClient client = new WebClient())
			return client.UploadString("http://127.0.0.1:" + Port + "/api/", "{\"class\":\"" + cls + "\",\"method\":\"" + method + "\",\"params\":{}}");
	}

	/// <summary>The calls the server received, as it lists them.</summary>
	public string Received()
	{
		using (WebClient client = new WebClient())
			return client.DownloadString("http://127.0.0.1:" + Port + "/received");
	}

	/// <summary>The calls of that action the server received, first to last.</summary>
	public Newtonsoft.Json.Linq.JToken[] Calls(string action)
	{
		return Newtonsoft.Json.Linq.JArray.Parse(Received()).Where(c => (string)c["action"] == action).ToArray();
	}

	/// <summary>Whether the server receives a call of that action within a few seconds.</summary>
	public bool Sent(string action)
	{
		return RunFramesUntil(() => Calls(action).Length > 0, 10);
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

	public static bool RunFramesUntil(Func<bool> done, double seconds)
	{
		return Until(() =>
		{
			EngineHost.Frame();
			return done();
		}, seconds);
	}

	/// <summary>
	/// Taps the object of that name once it is on screen and the player's blocker check (the wait for
	/// a reply) lets it through, as the player's "click" line does.
	/// </summary>
	public static void Tap(string name)
	{
		Assert.True(RunFramesUntil(() => GameObject.Find(name) != null && !Program.Blocked(GameObject.Find(name)), 10), name + " is not on screen");
		Program.Click(GameObject.Find(name));
	}

	/// <summary>Types the text into the input of that name once it is on screen, through the player's "type" line.</summary>
	public static void Type(string name, string text)
	{
		Assert.True(RunFramesUntil(() => GameObject.Find(name) != null && !Program.Blocked(GameObject.Find(name)), 10), name + " is not on screen");
		Program.Type(GameObject.Find(name), text);
	}

	public static T WaitFor<T>() where T : Component
	{
		Assert.True(RunFramesUntil(() => UnityEngine.Object.FindObjectOfType<T>() != null, 10), typeof(T).Name + " did not open");
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	public void Dispose()
	{
		if (server != null && !server.HasExited)
			server.Kill();
	}
}

[CollectionDefinition("Running game")]
public class RunningGameCollection : ICollectionFixture<RunningGame>
{
}
