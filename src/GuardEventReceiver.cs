/*
 * Holds one GuardEventData per event type for a player and runs them. OnAnimation looks up the
 * data for the given type and calls Process with Player on each of its actions; it does nothing
 * when no data was set for that type.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuardEventReceiver : MonoBehaviour
{
    Dictionary<GuardEventType, GuardEventData> _eventDataDict       = new Dictionary<GuardEventType, GuardEventData>();

    public RoundPlayer Player { get; set; }

    void OnAnimation(GuardEventType type)
    {
        GuardEventData eventData;
        _eventDataDict.TryGetValue(type, out eventData);
        if (null == eventData) {
            return;
        }

        var enumerator = eventData.Actions.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var guardAction = enumerator.Current.Value;
            guardAction.Process(Player);
        }
    }

    public GuardAction GetAction(GuardEventType eventType, string actionName)
    {
        var eventData = GetEventData(eventType);
        if (eventData != null)
        {
            GuardAction action = null;
            // Returns null when the type has no data or when the name is not among its actions.
            eventData.Actions.TryGetValue(actionName, out action);
            return action;
        }
        return null;
    }
	
	public void SetEventData(GuardEventData eventData)
	{
		// A second call with the same event type replaces the stored data.
		_eventDataDict[eventData.EventType]		= eventData;
	}

	public GuardEventData GetEventData(GuardEventType eventType)
	{
		GuardEventData eventData = null;
		_eventDataDict.TryGetValue(eventType, out eventData);
		return eventData;
	}
}
