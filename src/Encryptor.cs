using System.Text;

/// <summary>
/// Turns a loader reply into text. This build's server replies in plain UTF-8 JSON.
/// </summary>
public static class Encryptor
{
    public static string LoaderDecode(LoaderInfo info)
    {
        if (info.ResData == null)
        {
            return string.Empty;
        }
        return Encoding.UTF8.GetString(info.ResData);
    }
}
