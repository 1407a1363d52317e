/*
 * Stores a notification's non-null label value, as text, in NetApi.inst.AdjustTracker; payloads
 * without it change nothing.
 */
using System.Collections;



public class AdjustTrackerChannel : NotificationChannel
{
    public override void Execute(Hashtable source)
    {
        if(source == null || source.Keys.Count == 0){
            return;
        }
        if(source.ContainsKey("label") && source["label"] != null){
            string param = source["label"].ToString();
            NetApi.inst.AdjustTracker = param;

        }
    }

}
