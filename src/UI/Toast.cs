using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// A line of text shown over the screen for a few seconds. Toasts asked for while one is shown
	/// wait their turn.
	/// </summary>
	public class Toast : MonoBehaviour
	{
		private class Entry
		{
			public string content;
			public Action onFinished;
			public float duration;
		}

		public UILabel label;

		private readonly Queue<Entry> _queue = new Queue<Entry>();
		private Entry _current;
		private float _timeLeft;

		/// <summary>
		/// onFinished is called when the toast leaves the screen. interrupt drops the waiting toasts
		/// and ends the one on screen, so this one shows at once.
		/// </summary>
		public void Show(string content, Action onFinished = null, float duration = 3f, bool interrupt = false)
		{
			if (interrupt)
			{
				_queue.Clear();
			}
			_queue.Enqueue(new Entry { content = content, onFinished = onFinished, duration = duration });
			if (_current == null)
			{
				ShowNext();
			}
			else if (interrupt)
			{
				Finish();
			}
		}

		private void Update()
		{
			if (_current == null)
			{
				return;
			}
			_timeLeft -= Time.unscaledDeltaTime;
			if (_timeLeft <= 0f)
			{
				Finish();
			}
		}

		private void Finish()
		{
			Entry done = _current;
			ShowNext();
			if (done.onFinished != null)
			{
				done.onFinished();
			}
		}

		private void ShowNext()
		{
			_current = _queue.Count > 0 ? _queue.Dequeue() : null;
			label.gameObject.SetActive(_current != null);
			if (_current != null)
			{
				label.text = _current.content;
				_timeLeft = _current.duration;
			}
		}
	}
}
