/*
 * Forwards a notification's non-null label value, as text, to AccountManager as a gift stored
 * under the key label.
 */
using System.Collections;

public class AdjustChannel : NotificationChannel
{
    public override void Execute(Hashtable source)
    {
        if(source == null || source.Keys.Count == 0){
            return;
        }
        if(source.ContainsKey("label") && source["label"] != null){
            string param = source["label"].ToString();
            AccountManager.Instance.AddGift("label",param);
        }
    }
}
