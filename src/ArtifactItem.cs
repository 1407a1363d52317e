/*
 * One artifact in a list, showing its icon, optional name, an equipped tag and a highlight tag,
 * and reporting clicks through OnClicked with its data.
 */
using System;
using UnityEngine;

public class ArtifactItem
    : MonoBehaviour
{
    [SerializeField] private GameObject _rootTagEquiped;
    [SerializeField] private UITexture _textureIcon;
    [SerializeField] private GameObject _rootTagHighlight;
    [SerializeField] private UILabel _labelName;

    protected DB.ArtifactData _artifactData;

    public Action<DB.ArtifactData> OnClicked;

    public DB.ArtifactData ArtifactData
    {
        get { return _artifactData; }
    }

    public void SetArtifactData(DB.ArtifactData artifactData)
    {
        if (artifactData == null)
        {
            // A null artifact hides the item and keeps the previous data, so a later click still
            // reports the old artifact.
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        _artifactData = artifactData;
        ArtifactInfo artifactInfo = ConfigManager.inst.DB_Artifact.Get(_artifactData.ArtifactId);
        // When the artifact is missing from config, the icon and name keep whatever they showed
        // before.
        if (artifactInfo != null)
        {
            BuilderFactory.Instance.HandyBuild(_textureIcon, artifactInfo.ImagePath, null);

            if (_labelName)
            {
                _labelName.text = artifactInfo.Name;
            }
        }

        // Only shows the equiped tag
        DB.HeroData heroData = PlayerData.inst.heroData;
        // The tag is on only when hero data exists and the hero has this artifact equipped.
        _rootTagEquiped.SetActive(heroData != null && heroData.IsArtifactEquiped(_artifactData.ArtifactId));
    }

    /// <summary>
    /// Highlighting is set only by the caller; setting the data never changes it.
    /// </summary>
    public void SetHighlight(bool highLight)
    {
        _rootTagHighlight.SetActive(highLight);
    }

    public void OnButtonClicked()
    {
        if (OnClicked != null)
        {
            OnClicked.Invoke(_artifactData);
        }
    }
}
