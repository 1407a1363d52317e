using DB;
using UI;
using UnityEngine;

/// <summary>
/// One artifact slot of a player's profile: the artifact that player's hero carries in the slot,
/// or the empty slot; pressing a filled slot shows the artifact's description.
/// </summary>
public class ArtifactSlot : MonoBehaviour
{
	/// <summary>The hero's artifact slot this shows (the key in HeroData.Artifacts).</summary>
	public int slotIndex;
	public UITexture artifactTexture;
	public UITexture frameTexture;
	public GameObject emptyNode;

	private long _artifactId;

	/// <summary>Shows what the hero of player uid carries in the slot.</summary>
	public void RefreshForPlayer(long uid)
	{
		_artifactId = 0;
		HeroData hero = DBManager.inst.DB_hero.Get(uid);
		long artifactId;
		if (hero != null && hero.Artifacts.TryGetValue(slotIndex, out artifactId))
		{
			_artifactId = artifactId;
		}
		ArtifactInfo artifactInfo = _artifactId != 0 ? ConfigManager.inst.DB_Artifact.Get(_artifactId) : null;
		bool filled = artifactInfo != null;
		NGUITools.SetActive(artifactTexture.gameObject, filled);
		NGUITools.SetActive(frameTexture.gameObject, filled);
		NGUITools.SetActive(emptyNode, !filled);
		if (filled)
		{
			BuilderFactory.Instance.HandyBuild(artifactTexture, artifactInfo.ImagePath, null);
			BuilderFactory.Instance.HandyBuild(frameTexture, artifactInfo.NormalArtifactFramePath, null);
		}
	}

	public void OnSlotClick()
	{
		if (_artifactId != 0)
		{
			UIManager.inst.OpenPopup("Artifact/ArtifactDescriptionPopup", new ArtifactDescriptionPopup.Parameter() { artifactId = _artifactId });
		}
	}
}
