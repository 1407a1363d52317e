using System.Collections;

/// <summary>
/// One file or server call of a loader batch: where it goes, what it posts and, once it has ended,
/// the bytes that came back (null when it failed).
/// </summary>
public class LoaderInfo
{
    /// <summary>
    /// The name the result is looked up by in the batch.
    /// </summary>
    public string Action;
    public string Url;
    /// <summary>
    /// Sent as a JSON body; a null PostData makes the request a GET.
    /// </summary>
    public Hashtable PostData;
    /// <summary>
    /// Asks for the encrypted form of the exchange. This build speaks plain JSON both ways, so the
    /// flag only travels with the info (see Encryptor).
    /// </summary>
    public bool ForceEncrypt;
    /// <summary>
    /// Queued ahead of the requests already waiting.
    /// </summary>
    public bool Priority;
    /// <summary>
    /// How many more times a failed load is started again before it counts as failed.
    /// </summary>
    public int RetryTimes;

    public byte[] ResData;
    public string Error;
    public bool IsDone;

    internal LoaderBatch Batch;
    internal UnityEngine.WWW Loader;
    internal float StartTime;
}
