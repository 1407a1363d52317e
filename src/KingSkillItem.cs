/*
 * A list row for one king skill, showing its icon, name and description with current cost,
 * strength and use limit, and opening KingSkillInfoPopup for that skill when tapped.
 */
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;

public class KingSkillItem
    : MonoBehaviour
{
    [SerializeField] private UITexture _textureIcon;
    [SerializeField] private UILabel _labelName;
    [SerializeField] private UILabel _labelDesc;

    private KingSkillInfo _kingSkillInfo;

    public void SetSkillData(KingSkillInfo kingSkillInfo)
    {
        // The skill is stored before the null check, so a null skill leaves the old texts in place
        // but makes the button open the popup with no skill.
        _kingSkillInfo = kingSkillInfo;
        if (kingSkillInfo == null)
        {
            return;
        }
        DB.HallOfKingData hok_data = DB.DBManager.inst.DB_HallOfKing.Get(PlayerData.inst.userData.world_id);
        if (hok_data == null)
        {
            D.error("can not find hall of king data.");
            return;
        }

        BuilderFactory.Instance.HandyBuild(_textureIcon, kingSkillInfo.ImagePath, null);
        _labelName.text = kingSkillInfo.Loc_Name;

        int used = hok_data.GetSkillUsedTimes(_kingSkillInfo.internalId);
        Dictionary<string, string> para = new Dictionary<string, string>
        {
            {"0", _kingSkillInfo.Cost.ToString()}
          , {"1", ((int)(_kingSkillInfo.SkillParam1 - _kingSkillInfo.SkillParam2 * used)).ToString()}
          , {"2", _kingSkillInfo.MaxUse.ToString()}
        };

        _labelDesc.text = ScriptLocalization.GetWithPara(_kingSkillInfo.Loc_Desc, para);
    }

    public void OnButtonUseClicked()
    {
        UIManager.inst.OpenPopup("HallOfKing/KingSkillInfoPopup", new KingSkillInfoPopup.Parameter() { SkillInfo = _kingSkillInfo });
    }
}
