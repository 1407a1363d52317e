using DB;
using UnityEngine;

/// <summary>
/// Shows one parliament hero card: the hero's portrait and name and, when ShowlabelLevel turns it
/// on, its score level.
/// </summary>
public class ParliamentHeroItem : MonoBehaviour
{
    [SerializeField] private UITexture _texturePortrait;
    [SerializeField] private UILabel _labelName;
    [SerializeField] private UILabel _labelLevel;

    private LegendCardData _data;

    public void SetData(LegendCardData data)
    {
        _data = data;
        _labelName.text = _data.HeroName;
        _labelLevel.text = _data.Score.ToString();

        LegendInfo legend = ConfigManager.inst.DB_Legend.GetLegendInfo(_data.LegendId);
        if (legend != null)
        {
            BuilderFactory.Instance.HandyBuild(_texturePortrait, legend.ImagePath, null);
        }
    }

    public void ShowlabelLevel(bool show)
    {
        NGUITools.SetActive(_labelLevel.gameObject, show);
    }
}
