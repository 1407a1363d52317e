using I2.Loc;
using UnityEngine;

/// <summary>
/// Shows toasts by their localisation key; it lives with UIManager's toast.
/// </summary>
public class ToastManager : MonoBehaviour
{
	public static ToastManager Instance
	{
		get { return UI.UIManager.inst.toastManager; }
	}

	/// <summary>Shows the localised text of the key as a plain toast.</summary>
	public void AddBasicToast(string key)
	{
		UI.UIManager.inst.toast.Show(ScriptLocalization.Get(key, true));
	}

	/// <summary>
	/// A toast with an icon, a title and a text (localisation keys), waiting to be shown; toasts
	/// added in one frame are shown at the frame's end, the highest priority first.
	/// </summary>
	public class BasicToast
	{
		public string icon;
		public string title;
		public string content;
		public int priority;

		public BasicToast SetPriority(int priority)
		{
			this.priority = priority;
			return this;
		}
	}

	private readonly System.Collections.Generic.List<BasicToast> _pending = new System.Collections.Generic.List<BasicToast>();

	/// <summary>
	/// Queues a toast with an icon, a title and a text; the one toast line shows the title and the
	/// text.
	/// </summary>
	public BasicToast AddBasicToast(string icon, string titleKey, string contentKey)
	{
		BasicToast toast = new BasicToast();
		toast.icon = icon;
		toast.title = titleKey;
		toast.content = contentKey;
		_pending.Add(toast);
		return toast;
	}

	private void LateUpdate()
	{
		if (_pending.Count == 0)
			return;
		// A stable sort keeps toasts of one priority in the order they came.
		BasicToast[] toasts = _pending.ToArray();
		_pending.Clear();
		int[] order = new int[toasts.Length];
		for (int i = 0; i < order.Length; i++)
			order[i] = i;
		System.Array.Sort(order, (x, y) => toasts[x].priority != toasts[y].priority ? toasts[y].priority.CompareTo(toasts[x].priority) : x.CompareTo(y));
		for (int i = 0; i < order.Length; i++)
		{
			BasicToast toast = toasts[order[i]];
			UI.UIManager.inst.toast.Show(ScriptLocalization.Get(toast.title, true) + "\n" + ScriptLocalization.Get(toast.content, true));
		}
	}

	/// <summary>
	/// Shows a configured toast with its placeholders filled in. Every type ("BASIC_TOAST"...)
	/// shows on UIManager's one toast.
	/// </summary>
	public void AddToast(string type, ToastArgs args)
	{
		UI.UIManager.inst.toast.Show(args.Content);
	}
}
