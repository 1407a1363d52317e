/*
 * Turns a push payload into a building navigation target: an optional message field holding JSON
 * replaces the payload, then an acme code of 1, 2 or 3 picks a building type whose goto parameter
 * goes to NotificationManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GCMChannel:NotificationChannel
{
    private static Dictionary<string,int> cdj;

    public override void Execute (Hashtable source)
    {
        if(source == null || source.Keys.Count == 0){
            return;
        }
        

        if(source.ContainsKey("message") && source["message"] != null){
            string strMessage = source["message"].ToString();
            // If the message text is not a JSON object, source becomes null and the acme check
            // below is skipped.
            source = Utils.Json2Object(strMessage, true) as Hashtable;
        }


        if(source!=null&&source.ContainsKey("acme") && source["acme"] != null)
        {
            string acmeComponent = source["acme"].ToString();
            string type = string.Empty;
            switch(acmeComponent){
                    case "1":
                    type = "valut";
                    break;
                    case "2":
                    type = "reception";
                    break;
                    case "3":
                    type = "black_market";
                    break;
            }
            // Any other acme value leaves type empty, so no goto parameter is set.
            if(!string.IsNullOrEmpty(type))
            {
                // The content field is itself an escaped JSON string; for acme 3 it reads
                // {"buildingType":"black_market"} once unescaped.
                string param = "{\"classname\":\"LPFocusConstantBuilding\",\"content\":\"{\\\"buildingType\\\":\\\"" + type + "\\\"}\"}";
                NotificationManager.Instance.SetGotoParam(param);
            }            
        }
    }
}
