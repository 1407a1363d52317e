/// <summary>
/// Carries one benefit row for the enhance preview: its position in the emblem's benefit list, the
/// emblem itself, and its value pairs at the current and next level, where nextLevel may be null.
/// </summary>
public class DragonEmblemEnhanceBenefitComponentData : IComponentData
{
    public int index;
    public Benefits.BenefitValuePair currentLevel;
    public Benefits.BenefitValuePair nextLevel;
    public DragonEmblemInfo emblemInfo;

    public DragonEmblemEnhanceBenefitComponentData(int index, DragonEmblemInfo emblemInfo, Benefits.BenefitValuePair currentLevel, Benefits.BenefitValuePair nextLevel)
    {
        this.index = index;
        this.emblemInfo = emblemInfo;
        this.currentLevel = currentLevel;
        this.nextLevel = nextLevel;
    }
}
