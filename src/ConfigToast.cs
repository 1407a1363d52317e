/// <summary>
/// A toast's config (toast.json): the localisation keys of its title and text, and its icon.
/// </summary>
public class ToastData
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "title")]
    public string title;

    [Config(Name = "content")]
    public string content;

    [Config(Name = "image")]
    public string image;
}

public class ConfigToast : ConfigTable<ToastData>
{
    public ToastData GetData(string id)
    {
        return GetByID(id);
    }
}
