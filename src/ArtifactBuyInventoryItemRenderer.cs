/*
 * Draws one purchased time-limited artifact in the inventory list: its frame and icon, an equipped
 * marker and a selection highlight. The owning dialog supplies data through SetData, clears or
 * reloads it through RefreshUI, and hears presses through onArtifactPressed.
 */
using DB;
using UnityEngine;

public class ArtifactBuyInventoryItemRenderer : MonoBehaviour
{
    public UITexture artifactFrame;
    public UITexture artifactTexture;
    public GameObject artifactSelectedNode;
    public GameObject artifactEquipStatusNode;
    public System.Action<long> onArtifactPressed;
    public System.Action<long> onArtifactFinished;

    private long _purchasedIndex;
    private ArtifactLimitedData _artifactLimitedData;
    /// <summary>
    /// -1 means no particular highlight was requested. UpdateUI reads this value to decide whether
    /// the selection node shows.
    /// </summary>
    private long _defaultHighlightIndex;

    public ArtifactLimitedData CurrentArtifactLimitedData { get { return this._artifactLimitedData; } }

    public void SetData(long purchasedIndex, ArtifactLimitedData artifactLimitedData, long highlightIndex = -1)
    {
        _purchasedIndex = purchasedIndex;
        _artifactLimitedData = artifactLimitedData;
        _defaultHighlightIndex = highlightIndex;
        UpdateUI();
    }

    /// <summary>
    /// Without forceRefresh, this only hides the highlight and stores the new highlight index. With
    /// forceRefresh, it also reloads the purchase data from PlayerData and redraws, so the equipped
    /// marker follows hero changes.
    /// </summary>
    public void RefreshUI(bool forceRefresh = false, long highlightIndex = -1)
    {
        NGUITools.SetActive(artifactSelectedNode, false);
        _defaultHighlightIndex = highlightIndex;
        if (forceRefresh)
        {
            _artifactLimitedData = PlayerData.inst.playerCityData.GetArtifactLimitedDataByPurchasedId(_purchasedIndex);
            UpdateUI();
        }
    }

    /// <summary>
    /// The highlight is set before the callback, so the owner can clear the other items without
    /// touching this one. The highlight index is then reset to -1.
    /// </summary>
    public void OnArtifactPressed()
    {
        NGUITools.SetActive(artifactSelectedNode, true);
        if (onArtifactPressed != null)
        {
            onArtifactPressed(_purchasedIndex);
        }
        _defaultHighlightIndex = -1;
    }

    /// <summary>
    /// An equipped item is highlighted when no highlight index is set or when the index equals its
    /// own. An unequipped item is highlighted only on an exact match. For example, with highlight
    /// -1, only equipped items light up, while highlight 7 lights only the item with purchased
    /// index 7.
    /// </summary>
    private void UpdateUI()
    {
        NGUITools.SetActive(artifactSelectedNode, false);
        NGUITools.SetActive(artifactEquipStatusNode, false);
        if (_artifactLimitedData == null)
        {
            return;
        }
        var artifactInfo = ConfigManager.inst.DB_Artifact.Get(_artifactLimitedData.ArtifactId);
        if (artifactInfo != null)
        {
            if (artifactFrame.mainTexture == null || artifactFrame.mainTexture.name != artifactInfo.TimeLimitedArtifactFrameIcon)
            {
                BuilderFactory.Instance.HandyBuild(artifactFrame, artifactInfo.TimeLimitedArtifactFramePath, null);
            }
            if (artifactTexture.mainTexture == null || artifactTexture.mainTexture.name != artifactInfo.icon)
            {
                BuilderFactory.Instance.HandyBuild(artifactTexture, artifactInfo.ImagePath, null);
            }
        }
        var heroData = DBManager.inst.DB_hero.Get(PlayerData.inst.uid);
        if (heroData != null && heroData.IsArtifactLimitedEquiped(_purchasedIndex))
        {
            NGUITools.SetActive(artifactEquipStatusNode, true);
            NGUITools.SetActive(artifactSelectedNode, _defaultHighlightIndex < 0 || _defaultHighlightIndex == _purchasedIndex);
        }
        else
        {
            NGUITools.SetActive(artifactSelectedNode, _defaultHighlightIndex == _purchasedIndex);
        }
    }
}
