// Stand-in for the Unity player: loads the start scene and runs the frame loop until the game quits
// or the seconds given on the command line have passed. The scene's objects are GameEngine and the
// managers that the loading finds in the scene (OpeningCinematicManager, TutorialManager, the prefab
// pool PrefabManagerEx), the debug menus (DebugMenu) and the remote console (Console); as there is
// no scene file, each is a blank placeholder of its prefab. Touches and keys come from standard
// input: a line "click <name>" taps the active object of that name when it is on screen, as NGUI's
// UICamera sends OnClick to the object under a touch; a line "type <name> <text>" types the text
// into the input of that name (or under it) once it is on screen, as the device's keyboard hands
// text to the selected UIInput and its done key submits it; a line "key <KeyCode>" (e.g. "key F2")
// presses and releases that key; the lines "pause" and "resume" send the app to the background and
// back. As nothing is drawn, it logs each screen (dialog or popup) that comes on screen or goes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
	static readonly string[] startScene = { "GameEngine", "OpeningCinematicManager", "TutorialManager", "PrefabManagerEx", "DebugMenu", "Console" };
	static readonly Queue<string> taps = new Queue<string>();
	static List<MonoBehaviour> screens = new List<MonoBehaviour>();
	static GameObject seen;

	static int Main(string[] args)
	{
		double seconds = args.Length > 0 ? double.Parse(args[0], CultureInfo.InvariantCulture) : double.PositiveInfinity;
		foreach (string name in startScene)
			UnityEngine.Object.Instantiate(Resources.Load<GameObject>(name)).name = name;
		new Thread(ReadTouches) { IsBackground = true }.Start();
		EngineHost.Run(seconds, () => { LogScreens(); Tap(); });
		return 0;
	}

	static void ReadTouches()
	{
		string line;
		while ((line = System.Console.ReadLine()) != null)
		{
			KeyCode key;
			if (line.StartsWith("click ", StringComparison.Ordinal))
				lock (taps)
					taps.Enqueue(line.Substring(6).Trim());
			else if (line.StartsWith("type ", StringComparison.Ordinal) && line.Trim().Length > 5)
				lock (taps)
					taps.Enqueue(line.Substring(5).TrimStart());
			else if (line == "pause" || line == "resume")
				lock (taps)
					taps.Enqueue(line);
			else if (line.StartsWith("key ", StringComparison.Ordinal) && Enum.TryParse(line.Substring(4).Trim(), out key))
			{
				System.Console.WriteLine("Player: key " + key + " released");
				EngineHost.ReleaseKey(key);
			}
		}
	}

	/// <summary>Logs the screens that have come on screen or gone since the last frame.</summary>
	static void LogScreens()
	{
		List<MonoBehaviour> shown = new List<MonoBehaviour>();
		foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			if (b is UI.Dialog || b is UI.Popup || b is PopupBase)
				shown.Add(b);
		}
		foreach (MonoBehaviour b in shown.Except(screens))
			System.Console.WriteLine("Player: screen on " + b.GetType().Name);
		foreach (MonoBehaviour b in screens.Except(shown))
			System.Console.WriteLine("Player: screen off " + b.GetType().Name);
		screens = shown;
	}

	/// <summary>
	/// Taps the first waiting touch's object once it is on screen and no blocker over the screen
	/// (the wait for a reply, say) takes the touch; an object that has just come is tapped a frame
	/// later, once it has started (Unity starts it before the frame that takes the touch).
	/// </summary>
	static void Tap()
	{
		lock (taps)
		{
			if (taps.Count == 0)
				return;
			if (taps.Peek() == "pause" || taps.Peek() == "resume")
			{
				EngineHost.SetPaused(taps.Dequeue() == "pause");
				return;
			}
			// A typing's entry is the input's name, a space and the text.
			string[] entry = taps.Peek().Split(new[] { ' ' }, 2);
			GameObject target = GameObject.Find(entry[0]);
			if (target == null || Blocked(target))
				return;
			if (target != seen)
			{
				seen = target;
				return;
			}
			taps.Dequeue();
			if (entry.Length == 1)
				Click(target);
			else
				Type(target, entry[1]);
		}
	}

	/// <summary>
	/// A touch on the object's centre, where NGUI's UICamera hits it, sends it OnClick; the touch is
	/// UICamera's current one while it is sent.
	/// </summary>
	public static void Click(GameObject target)
	{
		UICamera.lastHit.point = target.transform.position;
		UICamera.currentTouch = new UICamera.MouseOrTouch { pos = target.transform.position };
		target.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		UICamera.currentTouch = null;
	}

	/// <summary>Selects the input, takes the typed text and submits it, then leaves the input.</summary>
	public static void Type(GameObject target, string text)
	{
		UIInput input = target.GetComponent<UIInput>() ?? target.GetComponentInChildren<UIInput>();
		if (input == null)
			return;
		input.gameObject.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		input.Insert(text);
		input.Submit();
		input.gameObject.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Whether a system blocker is shown and the target is not on the overlay that holds it, or the
	/// cloud of a change of scene covers the screen.
	/// </summary>
	public static bool Blocked(GameObject target)
	{
		UI.UIManager ui = UnityEngine.Object.FindObjectOfType<UI.UIManager>();
		return ui != null && (ui.HasSystemBlocker && !target.transform.IsChildOf(ui.ui2DOverlayCamera.transform)
			|| ui.Cloud != null && ui.Cloud.gameObject.activeInHierarchy);
	}
}
