using System.Collections.Generic;

namespace UI
{
	/// <summary>
	/// Popups that the game opens by itself, one at a time: each waits until the one before it has
	/// been closed.
	/// </summary>
	public class PriorityPopupQueue
	{
		private class Entry
		{
			public string popupType;
			public UIControler.UIParameter param;
			public int priority;
		}

		private readonly List<Entry> _queue = new List<Entry>();
		private Popup _current;

		public void OpenPopup(string popupType, UIControler.UIParameter param = null)
		{
			OpenPopup(popupType, param, 0);
		}

		/// <summary>Waiting popups open highest priority first; equal ones in the order they came.</summary>
		public void OpenPopup(string popupType, UIControler.UIParameter param, int priority)
		{
			_queue.Add(new Entry { popupType = popupType, param = param, priority = priority });
			OpenNext();
		}

		private void OpenNext()
		{
			while (_current == null && _queue.Count > 0)
			{
				int next = 0;
				for (int i = 1; i < _queue.Count; i++)
				{
					if (_queue[i].priority > _queue[next].priority)
					{
						next = i;
					}
				}
				Entry entry = _queue[next];
				_queue.RemoveAt(next);
				UIManager.inst.AutoOpen = true;
				_current = UIManager.inst.OpenPopup(entry.popupType, entry.param);
				UIManager.inst.AutoOpen = false;
				if (_current != null)
				{
					_current.onPriorityClose = OnPriorityClose;
				}
			}
		}

		private void OnPriorityClose(Popup popup)
		{
			_current = null;
			OpenNext();
		}
	}
}
