/*
 * Renders one benefit row in the enhance preview. The row shows the property name and icon, the
 * level needed to unlock the benefit, and its value at the current level, with the gain to the
 * next level appended when a next level exists.
 */
using UnityEngine;

public class DragonEmblemEnhanceBenefitComponent : ComponentRenderBase
{
    public UITexture icon;
    public UILabel descriptionLabel;
    public UILabel valueLabel;
    public UILabel tipLabel;

    public override void Init()
    {

        var innerData = data as DragonEmblemEnhanceBenefitComponentData;

        descriptionLabel.text = innerData.currentLevel.propertyDefinition.Name;

        var level = DragonEmblemManager.Instance.GetBenefitUnlockLevel(innerData.emblemInfo.internalId, innerData.index);

        tipLabel.text = Utils.XLAT("dragon_emblem_level_needed_subtitle", new object[]
        {
            "0", level.ToString()
        });

        if (innerData.nextLevel != null)
        {
            // Shows the current value followed by the gain. For example, 10 now and 15 next yields
            // the text for 10 followed by the text for 5.
            valueLabel.text = innerData.currentLevel.propertyDefinition.ConvertToDisplayString(innerData.currentLevel.value, false, true) + innerData.currentLevel.propertyDefinition.ConvertToDisplayString(innerData.nextLevel.value - innerData.currentLevel.value, true, true);
        }
        else
        {
            valueLabel.text = innerData.currentLevel.propertyDefinition.ConvertToDisplayString(innerData.currentLevel.value, true, true);
        }

        BuilderFactory.Instance.Build(icon, innerData.currentLevel.propertyDefinition.ImagePath, null, true, false);
    }

    public override void Dispose()
    {
        // Releases the icon that Init built.
        BuilderFactory.Instance.Release(icon);
    }
}
