using System;
using System.Collections;

/// <summary>
/// What a caller can do with the port of a server action (see MessageHub.GetPortByAction): send
/// the action's request.
/// </summary>
public interface Port
{
    void SendRequest(Hashtable param, Action<bool, object> callback = null, bool blockScreen = true);
}
