/*
 * Keeps a table from event-type strings to listener lists: AddListener and RemoveListener edit one
 * type's list, TriggerEvent calls every listener registered under the event's GetEventType() in
 * insertion order, and Reset or Release drop all registrations at once.
 */
using System;
using System.Collections.Generic;

namespace QuadaNo
{
	public class EventManager : Singleton<EventManager>, IManager, IObject
	{
		private Dictionary<string, List<Action<IEvent>>> _eventDict = new Dictionary<string, List<Action<IEvent>>>();

        /// <summary>
        /// configParam is unused; the table starts empty from its field initializer.
        /// </summary>
        public void Initialize(QuarevikObject configParam)
        {
            
		}

        public void Reset()
        {
            Release();
        }

        public void AddListener(string eventType, Action<IEvent> listener)
		{
			// Null listeners are ignored, and a listener already in the list is not added a second
			// time, so one RemoveListener call takes it out.
			if (listener == null)
			{
				return;
			}
			List<Action<IEvent>> listeners;
			_eventDict.TryGetValue(eventType, out listeners);
			if (listeners == null)
			{
				listeners = new List<Action<IEvent>>();
				_eventDict[eventType] = listeners;
			}
			if (!listeners.Contains(listener))
			{
				listeners.Add(listener);
			}
		}

		public void RemoveListener(string eventType, Action<IEvent> listener)
		{
			if (listener == null)
			{
				return;
			}
			List<Action<IEvent>> listeners ;
			_eventDict.TryGetValue(eventType, out listeners);
			if (listeners != null)
			{
				listeners.Remove(listener);
			}
		}

		public void TriggerEvent(IEvent evt)
		{
			if (evt == null)
			{
				return;
			}

			List<Action<IEvent>> listeners = null;
			_eventDict.TryGetValue(evt.GetEventType(), out listeners);
			if (listeners != null)
			{
				for ( int i = 0; i < listeners.Count; ++i)
				{
					listeners[i](evt);
				}
			}
        }

        public override void Release()
        {
			_eventDict.Clear();
		}
    }
}
