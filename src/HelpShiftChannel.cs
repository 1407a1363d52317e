/*
 * Ignores the payload and only tells AccountManager that a HelpShift callback arrived.
 */
using System.Collections;

public class HelpShiftChannel : NotificationChannel
{
    public override void Execute (Hashtable content)
    {
        AccountManager.Instance.OnHelpShiftCallBack();
        
    }

}
