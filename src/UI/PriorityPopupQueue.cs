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
		}

		private readonly Queue<Entry> _queue = new Queue<Entry>();
		private Popup _current;

		public void OpenPopup(string popupType, UIControler.UIParameter param = null)
		{
			_queue.Enqueue(new Entry { popupType = popupType, param = param });
			OpenNext();
		}

		private void OpenNext()
		{
			while (_current == null && _queue.Count > 0)
			{
				Entry entry = _queue.Dequeue();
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
