using UnityEngine;

/// <summary>
/// The icon of an achievement row: its group's picture.
/// </summary>
public class QuestIconRenderer : MonoBehaviour
{
    public UITexture texture;

    public void SetData(long id)
    {
        AchievementInfo info = ConfigManager.inst.DB_Achievement.GetData(id);
        if (info == null)
            return;
        BuilderFactory.Instance.HandyBuild(texture, ConfigManager.inst.DB_AchievementMain.GetData(info.GroupID).ImagePath);
    }
}
