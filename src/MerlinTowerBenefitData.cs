/// <summary>
/// Plain data for one tower shop entry, filled by the buff store popup and read by the item
/// renderer; a boughtLayer of -1 marks it as not bought.
/// </summary>
public class MerlinTowerBenefitData
{
    public string benefitName;
    public string benefitIcon;
    public int price;
    public int currentLayer;
    public int boughtLayer;
    public int type;
    public float value;
    public int index;
    public bool isBought;
    public bool boughtInCurrentLayer;
    public PropertyDefinition.FormatType format;
}
