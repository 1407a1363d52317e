/// <summary>
/// Four strings per community entry: icon path, two text keys and a link.
/// </summary>
internal struct Community
{
    public string iconPath;
    public string desctiptionKey;
    public string buttonKey;
    public string linkURL;
}
