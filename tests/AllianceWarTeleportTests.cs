using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// The alliance war's teleport into the other alliance's kingdom, played as README plays it: a game
/// of its own from the start with its own server, since its taps free the player for the war (the
/// marches called home, the reinforcement on its way sent back) and the teleport loads the game
/// again in the other kingdom, which the shared running game must not do.
/// </summary>
public class AllianceWarTeleportTests
{
	const string Taps = "OpeningSkip SwichToKingdomMap Tile_104_112 recallTroopButton Tile_97_102 recallEncampButton "
		+ "Tile_104_98 recallButton ActivityBtn Event_Knight BeginBtn ConfirmBtn BattleDetailsBtn warToggle cityRallyDefense "
		+ "joinItem sendBackButton BTN_rightButton AllianceBtn warRankButton _buttonGoto AllianceWarBackTeleportButton "
		+ "AllianceBtn warRankButton _buttonGoto AllianceWarTeleportButton";

	[Fact]
	public void OnceTheTroopsAreHomeTheWarRankingsGotoOffersTheTeleportWhoseCancelStaysAndWhoseTeleportEntersTheKingdom()
	{
		StringBuilder log = new StringBuilder();
		JArray received = Play(Taps, "user info: server 2", log);
		Assert.Equal(new long[] { 703, 705, 701 }, received.Where(c => (string)c["action"] == "PVP:recallMarch").Select(c => (long)c["params"]["march_id"]));
		Assert.Equal(704, (long)received.Single(c => (string)c["action"] == "PVP:sendIncomingReinforceBack")["params"]["march_id"]);
		Assert.Equal(2, received.Count(c => (string)c["action"] == "AC:getPositionForInvade"));
		Assert.Equal(202, (long)received.Single(c => (string)c["action"] == "AC:enter")["params"]["opp_alliance_id"]);
		Assert.True(Logged(log, "game loop 2, Lite"), "the game does not load again");
		Assert.True(Logged(log, "user info: server 2"), "the city is not in the other kingdom");
		Assert.False(Logged(log, "Exception"));
	}

	/// <summary>
	/// Plays the taps from the start in a game and server of their own until the log shows that text
	/// (or 200 seconds have passed), and gives the calls the server received.
	/// </summary>
	internal static JArray Play(string taps, string until, StringBuilder log)
	{
		int port = RunningGame.FreePort();
		using (Process server = RunningGame.StartServer(port))
		using (Process player = StartPlayer(port, log))
		{
			try
			{
				foreach (string tap in taps.Split(' '))
					player.StandardInput.WriteLine("click " + tap);
				Stopwatch watch = Stopwatch.StartNew();
				while (watch.Elapsed.TotalSeconds < 200 && !Logged(log, until))
					System.Threading.Thread.Sleep(200);
				using (WebClient client = new WebClient())
					return JArray.Parse(client.DownloadString("http://127.0.0.1:" + port + "/received"));
			}
			finally
			{
				player.Kill();
				server.Kill();
			}
		}
	}

	internal static bool Logged(StringBuilder log, string text)
	{
		lock (log)
			return log.ToString().Contains(text);
	}

	/// <summary>The player beside the tests, for four minutes, with a data folder of its own and the server on that port of this machine.</summary>
	internal static Process StartPlayer(int port, StringBuilder log)
	{
		ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Player.exe") + "\" 240");
		start.UseShellExecute = false;
		start.RedirectStandardInput = true;
		start.RedirectStandardOutput = true;
		start.EnvironmentVariables["GAME_DATA_DIR"] = Path.Combine(Path.GetTempPath(), "war-teleport-" + Guid.NewGuid().ToString("N"));
		start.EnvironmentVariables["GAME_SERVER_URL"] = "http://127.0.0.1:" + port + "/";
		start.EnvironmentVariables["CONSOLE_PORT"] = RunningGame.FreePort().ToString();
		Process process = Process.Start(start);
		process.OutputDataReceived += (s, e) =>
		{
			if (e.Data != null)
				lock (log)
					log.AppendLine(e.Data);
		};
		process.BeginOutputReadLine();
		return process;
	}
}
