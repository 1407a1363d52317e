/// <summary>
/// GuardEventData ties one event type to the actions it triggers, keyed by action name. GuardAction
/// is the base class: Decode reads its "Action" name from a Hashtable, and Process does nothing
/// until a subclass overrides it. GuardEventDataParser turns a Hashtable holding an "Actions" list,
/// or a JSON text asset, into that dictionary. For each entry it builds one of five subclasses
/// chosen by name and decodes it against the given GameObject, which the VFX action uses as the
/// root for its attach point. It returns null when the data is not a Hashtable or has no "Actions"
/// list.
/// </summary>
public class GuardEventData
{
    public GuardEventType EventType;
    public System.Collections.Generic.Dictionary<string, GuardAction> Actions = new System.Collections.Generic.Dictionary<string, GuardAction>();
}

public class GuardAction
{
    public string               Action;

    /// <summary>
    /// Subclasses call this first, so the name used as the dictionary key is set before their own
    /// fields are read.
    /// </summary>
    public virtual void Decode(UnityEngine.GameObject go, object orgData)
    {
        var data = orgData as System.Collections.Hashtable;
        DB.DatabaseTools.UpdateData(data, "Action", ref Action);
    }

    public virtual void Process(RoundPlayer player)
    {
    }
}

public static class GuardEventDataParser
{
    public static System.Collections.Generic.Dictionary<string, GuardAction> ParseActions(UnityEngine.GameObject go, UnityEngine.TextAsset script)
    {
        return ParseActions(go, Utils.Json2Object(script.text, true));
    }

    public static System.Collections.Generic.Dictionary<string, GuardAction> ParseActions(UnityEngine.GameObject go, object orgData)
    {
        var data                   = orgData as System.Collections.Hashtable;
        if (null == data)
        {
            return null;
        }
        var actions                = data["Actions"] as System.Collections.ArrayList;
        if (null == actions)
        {
            return null;
        }

        var dict                   = new System.Collections.Generic.Dictionary<string, GuardAction>();
        for (int i = 0; i < actions.Count; i++)
        {
            var guardAction        = ParseAction(go, actions[i]);
            if (null == guardAction)
            {
                continue;
            }
            // Keyed by name, so a later entry with the same Action name replaces an earlier one.
            dict[guardAction.Action]    = guardAction;
        }
        return dict;
    }

	static GuardAction ParseAction(UnityEngine.GameObject go, object data)
    {
        GuardAction guardAction    = null;
        var action                 = data as System.Collections.Hashtable;
        var actionType             = action["Action"] as string;

        // Only these five names create an action; any other name leaves guardAction null and
        // the entry is skipped.
        switch (actionType)
        {
        case "AttackHit":
        {
            guardAction            = new GuardActionAttackHit();
            break;
        }
        case "SpellHit":
        {
            guardAction            = new GuardActionSpellHit();
            break;
        }
        case "SpellEnd":
        {
            guardAction            = new GuardActionSpellEnd();
            break;
        }
        case "VFX":
        {
            guardAction            = new GuardActionVFX();
            break;
        }
        case "SFX":
        {
            guardAction            = new GuardActionSFX();
            break;
        }
        }

        if (null != guardAction)
        {
            guardAction.Decode(go, action);
        }
        return guardAction;
    }
}
