using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The in-game command console served by ConsoleRoutes: keeps the log output, the command history,
/// and runs the commands sent to it on the main thread (the HTTP routes run on another thread).
/// </summary>
public class Console : MonoBehaviour
{
	public delegate void CommandCallback(string[] args);

	private const int MaxLines = 1000;

	private static Console _instance;

	private static readonly object _lock = new object();

	private static readonly Dictionary<string, CommandCallback> _commands = new Dictionary<string, CommandCallback>();

	private static readonly List<string> _history = new List<string>();

	private static readonly LinkedList<string> _output = new LinkedList<string>();

	private static readonly Queue<KeyValuePair<CommandCallback, string[]>> _queue = new Queue<KeyValuePair<CommandCallback, string[]>>();

	public static Console Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("Console").AddComponent<Console>();
				UnityEngine.Object.DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	private void Awake()
	{
		_instance = this;
		Application.logMessageReceived += OnLog;
	}

	private void OnDestroy()
	{
		Application.logMessageReceived -= OnLog;
		if (_instance == this)
		{
			_instance = null;
		}
	}

	private void OnLog(string condition, string stackTrace, LogType type)
	{
		Log(type == LogType.Log ? condition : type + ": " + condition);
	}

	public static void Log(string line)
	{
		lock (_lock)
		{
			_output.AddLast(line);
			while (_output.Count > MaxLines)
			{
				_output.RemoveFirst();
			}
		}
	}

	public static void RegisterCommand(string name, CommandCallback callback)
	{
		lock (_lock)
		{
			_commands[name.ToLowerInvariant()] = callback;
		}
	}

	/// <summary>The log lines kept so far, one a line.</summary>
	public static string Output()
	{
		lock (_lock)
		{
			StringBuilder sb = new StringBuilder();
			foreach (string line in _output)
			{
				sb.Append(line).Append('\n');
			}
			return sb.ToString();
		}
	}

	/// <summary>Queues the command; it runs on the next frame.</summary>
	public static void Run(string command)
	{
		// The runner object must exist for the queued command to run on a later frame.
		Console runner = Instance;
		string[] parts = command.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0)
		{
			return;
		}
		lock (_lock)
		{
			_history.Add(command);
			_output.AddLast("> " + command);
			CommandCallback callback;
			if (!_commands.TryGetValue(parts[0].ToLowerInvariant(), out callback))
			{
				_output.AddLast("Unknown command: " + parts[0]);
				return;
			}
			string[] args = new string[parts.Length - 1];
			Array.Copy(parts, 1, args, 0, args.Length);
			_queue.Enqueue(new KeyValuePair<CommandCallback, string[]>(callback, args));
		}
	}

	/// <summary>The command <paramref name="index"/> steps back in the history (0 is the latest), or null.</summary>
	public static string PreviousCommand(int index)
	{
		lock (_lock)
		{
			int i = _history.Count - 1 - index;
			if (index < 0 || i < 0)
			{
				return null;
			}
			return _history[i];
		}
	}

	/// <summary>The longest common completion of <paramref name="partial"/> among the known commands.</summary>
	public static string Complete(string partial)
	{
		string prefix = partial.ToLowerInvariant();
		string result = null;
		lock (_lock)
		{
			foreach (string name in _commands.Keys)
			{
				if (!name.StartsWith(prefix))
				{
					continue;
				}
				if (result == null)
				{
					result = name;
					continue;
				}
				int n = 0;
				while (n < result.Length && n < name.Length && result[n] == name[n])
				{
					n++;
				}
				result = result.Substring(0, n);
			}
		}
		return result != null ? result : partial;
	}

	private void Update()
	{
		while (true)
		{
			KeyValuePair<CommandCallback, string[]> queued;
			lock (_lock)
			{
				if (_queue.Count == 0)
				{
					return;
				}
				queued = _queue.Dequeue();
			}
			try
			{
				queued.Key(queued.Value);
			}
			catch (Exception e)
			{
				Log("Command failed: " + e.Message);
			}
		}
	}
}
