/// <summary>
/// A benefit as a list row shows it: its name (a localization key for march capacity, whose
/// value fills it), its type (a MerlinTowerBenefitItemRender.BenefitType value), value and how the
/// value is written.
/// </summary>
public class BenefitViewData
{
    public string benefitName;
    public int type;
    public float benefitValue;
    public PropertyDefinition.FormatType format;
}
