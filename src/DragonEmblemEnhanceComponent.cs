/*
 * Renders one emblem card for the enhance screen from the DragonEmblemComponentData held in the
 * base class's data field. It shows the name colored by item quality, the icon, the quality
 * background and a current-to-next level pair. The next-level part is hidden when the manager
 * reports the emblem is already enhanced to max. Dispose releases both textures that Init built.
 */
using NGUI_Extensions;
using UnityEngine;

public class DragonEmblemEnhanceComponent : ComponentRenderBase
{
	public UITexture icon;
	public UITexture background;
	public UILabel emblemName;
	public UILabel levelRequireLabel;
	public UILabel currentLevelLabel;
	public UILabel nextLevelLabel;
	public GameObject nextLevelGameObject;
	public DragonEmblemComponentData componentData;

	public override void Init ()
	{
		componentData = data as DragonEmblemComponentData;
		long coverLevel = componentData.emblemInfo.level;
		nextLevelGameObject.SetActive(!DragonEmblemManager.Instance.IsEnhancedToMax(componentData.EmblemID));
		currentLevelLabel.text = coverLevel.ToString();
		// The next level is the current level plus one, e.g. level 4 shows 4 and 5; the label is
		// still filled when its parent object is hidden at max level.
		nextLevelLabel.text = (coverLevel+1).ToString();
		emblemName.text = componentData.itemInfo.LocName;
		EquipmentManager.Instance.ConfigQualityLabelWithColor (emblemName, componentData.itemInfo.Quality);
		BuilderFactory.Instance.Build (icon, componentData.itemInfo.ImagePath);
		BuilderFactory.Instance.Build (background, componentData.emblemInfo.QualityImagePath);
	}

	public override void Dispose ()
	{
		BuilderFactory.Instance.Release (icon);
		BuilderFactory.Instance.Release (background);
	}
}
