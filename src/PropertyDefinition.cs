using System;

/// <summary>
/// A benefit property (attack bonus, march capacity, crafting time...): its name, icon and how
/// its values are shown. Percent values are fractions, 0.25 shows as 25%.
/// </summary>
public class PropertyDefinition
{
    public enum FormatType
    {
        Number,
        Percent
    }

    private const string IMAGE_PATH = "Texture/Benefits/";

    public long internalId;

    [Config(Name = "id")]
    public string ID;

    [Config(Name = "loc_name")]
    public string LocName;

    [Config(Name = "image")]
    public string Image;

    // The file name alone of the icon for the one the property acts on, under Texture/Benefits/.
    [Config(Name = "target_image")]
    public string TargetImage;

    [Config(Name = "format")]
    public FormatType Format;

    public string Name
    {
        get { return Utils.XLAT(LocName); }
    }

    public string ImagePath
    {
        get { return IMAGE_PATH + Image; }
    }

    /// <summary>
    /// The value as shown: 0.25 as "25%" for a percent property, 1500 as "1500" (with thousands
    /// set, "1,500"). With showSign a positive value gets a "+"; a negative one always has its "-".
    /// </summary>
    public string ConvertToDisplayString(double value, bool showSign = false, bool thousands = false)
    {
        string text;
        if (Format == FormatType.Percent)
            text = FormatNumber(Math.Abs(value) * 100, thousands) + "%";
        else
            text = FormatNumber(Math.Abs(value), thousands);
        if (value < 0)
            return "-" + text;
        return showSign ? "+" + text : text;
    }

    /// <summary>
    /// The display form of the value with no sign in front, for callers that write the sign
    /// themselves; positive tells which sign the caller wrote, so a value of the other sign is
    /// shown as its size.
    /// </summary>
    public string ConvertToDisplayStringWithoutPreString(double value, bool showSign, bool thousands, bool positive)
    {
        double shown = positive ? value : -value;
        return ConvertToDisplayString(Math.Abs(shown), false, thousands);
    }

    /// <summary>
    /// The number alone, without the percent mark: 0.25 of a percent property as "25".
    /// </summary>
    public string ConvertToDisplayStringValue(double value, bool thousands)
    {
        double shown = Format == FormatType.Percent ? value * 100 : value;
        return FormatNumber(shown, thousands);
    }

    // At most two decimals, trailing zeros dropped: 12.5, 3, 0.05.
    private static string FormatNumber(double value, bool thousands)
    {
        string text = Math.Round(value, 2).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
        return thousands ? Utils.FormatThousands(text) : text;
    }
}
