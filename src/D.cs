using UnityEngine;

/// <summary>
/// Game log helper. Once UserId is known every line carries it, so a log sent in by a player can
/// be matched to the account.
/// </summary>
public static class D
{
    public static string UserId = string.Empty;

    public static void error(string message)
    {
        Debug.LogError(Format(message));
    }

    public static void error(string format, params object[] args)
    {
        error(string.Format(format, args));
    }

    public static void warn(string message)
    {
        Debug.LogWarning(Format(message));
    }

    public static void warn(string format, params object[] args)
    {
        warn(string.Format(format, args));
    }

    private static string Format(string message)
    {
        if (string.IsNullOrEmpty(UserId))
            return message;
        return string.Format("[{0}] {1}", UserId, message);
    }
}
