namespace Com.Google.Android.Gms.Common.Api
{
    using UnityEngine;
    using System;


    /// <summary>
    /// Any operation result that exposes a Status through getStatus.
    /// </summary>
    public interface Result
    {

        // Not generating fields
        // Not generating event addons
        // Not generating event removers

        // JNIHelper: Not generating method java.lang.Object Status()

        // Not generating delegate-based methods

        // Not generating generic static methods

        Status getStatus ();
    }
}
