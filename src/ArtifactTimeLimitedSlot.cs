using DB;
using UI;
using UnityEngine;

/// <summary>
/// The time-limited artifact slot of a player's profile: the limited artifact that player's hero
/// carries, with the time it has left, or the empty slot.
/// </summary>
public class ArtifactTimeLimitedSlot : MonoBehaviour
{
	public UITexture artifactTexture;
	public UITexture frameTexture;
	public UILabel leftTimeLabel;
	public GameObject emptyNode;

	private ArtifactLimitedData _limitedData;

	/// <summary>Shows the limited artifact the hero of player uid carries, if any.</summary>
	public void RefreshForPlayer(long uid)
	{
		ClearData();
		HeroData hero = DBManager.inst.DB_hero.Get(uid);
		CityData city = DBManager.inst.DB_City.GetByUid(uid);
		if (hero != null && city != null)
		{
			long purchasedIndex = hero.GetEquippedArtifactLimitedBuyIndex();
			if (purchasedIndex != -1L)
			{
				_limitedData = city.GetArtifactLimitedDataByPurchasedId(purchasedIndex);
			}
		}
		ArtifactInfo artifactInfo = _limitedData != null ? ConfigManager.inst.DB_Artifact.Get(_limitedData.ArtifactId) : null;
		if (artifactInfo == null)
		{
			_limitedData = null;
		}
		bool filled = _limitedData != null;
		NGUITools.SetActive(artifactTexture.gameObject, filled);
		NGUITools.SetActive(frameTexture.gameObject, filled);
		NGUITools.SetActive(leftTimeLabel.gameObject, filled);
		NGUITools.SetActive(emptyNode, !filled);
		if (filled)
		{
			BuilderFactory.Instance.HandyBuild(artifactTexture, artifactInfo.ImagePath, null);
			BuilderFactory.Instance.HandyBuild(frameTexture, artifactInfo.TimeLimitedArtifactFramePath, null);
			UpdateLeftTime();
			InvokeRepeating("UpdateLeftTime", 1f, 1f);
		}
	}

	/// <summary>Forgets the artifact shown and stops its countdown.</summary>
	public void ClearData()
	{
		CancelInvoke("UpdateLeftTime");
		_limitedData = null;
	}

	private void UpdateLeftTime()
	{
		long left = _limitedData.EndTime - NetServerTime.inst.ServerTimestamp;
		if (left < 0)
		{
			left = 0;
		}
		leftTimeLabel.text = Utils.FormatTime(left, true);
	}

	public void OnSlotClick()
	{
		if (_limitedData != null)
		{
			UIManager.inst.OpenPopup("Artifact/ArtifactDescriptionPopup", new ArtifactDescriptionPopup.Parameter() { artifactId = _limitedData.ArtifactId });
		}
	}
}
