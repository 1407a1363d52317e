using System.Collections.Generic;

/// <summary>
/// What ToastManager.AddToast shows: a toast config and the values of the placeholders in its
/// text.
/// </summary>
public class ToastArgs
{
    public ToastData data;
    public Dictionary<string, string> para;

    public ToastArgs(ToastData data, Dictionary<string, string> para)
    {
        this.data = data;
        this.para = para;
    }

    /// <summary>
    /// The config's text, localised, with the placeholders filled in.
    /// </summary>
    public string Content
    {
        get { return I2.Loc.ScriptLocalization.GetWithPara(data.content, para, true); }
    }
}
