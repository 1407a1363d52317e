/*
 * Lazily created single instance. Once Initialize subscribes it to the suspect_check port, it
 * opens the popup matching the current player's stored verification type; Dispose unsubscribes it.
 */
using UnityEngine;
using DB;
using MsgPack;
using UI;

public class OfflineVerificationPayload
{
    static OfflineVerificationPayload _instance;

    public static OfflineVerificationPayload Instance
    {
        get 
        {
            if (_instance == null)
            {
                _instance = new OfflineVerificationPayload();
            }

            return _instance;
        }
    }

    public void Initialize()
    {
        MessageHub.inst.GetPortByAction("suspect_check").AddEvent(OnSuspectCheck);
    }

    public void Dispose()
    {
        MessageHub.inst.GetPortByAction("suspect_check").RemoveEvent(OnSuspectCheck);
    }

    public void ShowVerification()
    {
        var db_verif = DBManager.inst.DB_OfflineVerification;
        var data = db_verif.Get(PlayerData.inst.uid);

        if (data != null)
        {
            // Type 1 opens the image popup, 2 the phone popup, and any other value only logs an
            // error; with no stored record nothing opens.
            switch (data.type)
            {
                case 1:
                    // The parameter carries no data; the popup reads the question id from the
                    // database when it loads.
                    var parameter = new ImageVerificationPopup.Parameter();
                    UIManager.inst.OpenPopup("ImageVerificationPopup", parameter);
                    break;
                case 2:
                    UIManager.inst.OpenPopup("PhoneVerificationPopup");
                    break;
                default:
                    Debug.LogError(string.Format("Logic Error: Unsupported Verification Type: {0}", data.type));
                    break;
            }
        }
    }

    protected void OnSuspectCheck(object data)
    {
        ShowVerification();
    }
}
