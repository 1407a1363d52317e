/*
 * Reads a guard skill from a JSON text asset. Parse returns null for a missing asset or non-object
 * JSON, and also when the top level lacks a "Stages" list or a non-empty "Take" string. Each stage
 * that is an object becomes a GuardEventData, kept in stage order, whose type comes from its
 * "Event" name and whose actions come from GuardEventDataParser.
 */
using System.Collections.Generic;

public class GuardSkill
{
    public string Take                     = string.Empty;
	public List<GuardEventData> EventDataList  = new List<GuardEventData>();
}

public static class GuardSkillParser
{
    public static GuardSkill Parse(UnityEngine.GameObject go, UnityEngine.TextAsset script)
    {
        if (!script) {
            return null;
        }

        var data                   = Utils.Json2Object(script.text, true) as System.Collections.Hashtable;
        if (null == data)
        {
            return null;
        }
        var stages                 = data["Stages"] as System.Collections.ArrayList;
        if (null == stages)
        {
            return null;
        }

        var take                   = data["Take"] as string;
        if (string.IsNullOrEmpty(take))
        {
            return null;
        }

        var main                   = new GuardSkill();
        main.Take                  = data["Take"] as string;

        for (int i = 0; i < stages.Count; i++)
        {
            var stage              = stages[i] as System.Collections.Hashtable;

            if (null != stage)
            {
                var eventData      = new GuardEventData();
            

                eventData.EventType    = ParseEventType(stage["Event"] as string);
                // A stage without an "Actions" list gets null here, because ParseActions returns
                // null in that case.
                eventData.Actions      = GuardEventDataParser.ParseActions(go, stage);
            
                main.EventDataList.Add(eventData);
            }
        }

        return main;
    }

    static GuardEventType ParseEventType(string eventType)
    {
        GuardEventType e       = GuardEventType.Unknown;
        try
        {
            // A null or unknown name throws and is caught below, which gives Unknown; a numeric
            // string is accepted by Enum.Parse as that value.
            e                  = (GuardEventType)System.Enum.Parse(typeof(GuardEventType), eventType);
        }
        catch (System.Exception)
        {
            e                  = GuardEventType.Unknown;
        }
        return e;
    }
}
