/*
 * One chest on the progress bar, tied to a step reward index. SetData stores the index and redraws
 * the chest. A locked chest is greyed with no effect. An unlocked chest shows the effect until it
 * is collected. The arrow is tinted by position, the label shows the step's score, and the texture
 * switches to the opened chest once collected. Clicking opens the reward popup for this index, but
 * only when the alliance has summoned a hero; otherwise a toast is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UI;

public class ValhallaCelebrationProgressSlot : MonoBehaviour
{
    [SerializeField] private UISprite _spriteArrow;
    [SerializeField] private UILabel _labelPoint;
    [SerializeField] private UITexture _textureBoxStatus;
    [SerializeField] private GameObject _objUnlockedEffect;

    private int _rewardIndex;
    private const string BOX_CLOSED_IMAGE_PATH = "Texture/Valhalla/valhalla_celebration_chest_full";
    private const string BOX_OPENED_IMAGE_PATH = "Texture/Valhalla/valhalla_celebration_chest_empty";

    /// <summary>
    /// Arrow tints indexed by rewardIndex - 1.
    /// </summary>
    List<Color> SPRITE_ARROW_COLOR = new List<Color>
    {
        new Color(66/255f, 63/255f, 47/255f, 1f),
        new Color(85/255f, 80/255f, 54/255f, 1f),
        new Color(99/255f, 93/255f, 59/255f, 1f),
        new Color(99/255f, 93/255f, 59/255f, 1f),
        new Color(114/255f, 107/255f, 66/255f, 1f),
        new Color(134/255f, 125/255f, 73/255f, 1f),
    };

    #region Event
    public void SetData(int rewardIndex)
    {
        _rewardIndex = rewardIndex;
        UpdateUI();
    }
    public void OnRewardBoxClick()
    {
        // Chests drawn from the default config when no hero is summoned only show a toast here,
        // even if they look unlocked.
        if (PlayerData.inst.allianceData != null && PlayerData.inst.allianceData.servantId > 0)
        {
            ValhallaAllianceCelebrationRewardPopup.Parameter param = new ValhallaAllianceCelebrationRewardPopup.Parameter()
            {
                rewardIndex = _rewardIndex
            };
            UIManager.inst.OpenPopup("Valhalla/ValhallaAllianceCelebrationRewardPopup", param);
        }
        else
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_hero_no_summon_yet"), null);
        }
    }
    #endregion

    #region Function
    private void UpdateUI()
    {
        if (!ValhallaPayload.Instance.IsCelebrationRewardUnlocked(_rewardIndex))
        {
            GreyUtility.Grey(_textureBoxStatus.gameObject);
            NGUITools.SetActive(_objUnlockedEffect, false);
        }
        else
        {
            GreyUtility.Normal(_textureBoxStatus.gameObject);
            if (ValhallaPayload.Instance.IsCelebrationRewardCollected(_rewardIndex))
            {
                NGUITools.SetActive(_objUnlockedEffect, false);
            }
            else
            {
                NGUITools.SetActive(_objUnlockedEffect, true);
            }
        }

        // Indices 1 to 6 take entries 0 to 5, and any other index uses the last entry. For
        // example, index 2 uses the second entry and index 9 the sixth.
        if( _rewardIndex>0 && _rewardIndex <= SPRITE_ARROW_COLOR.Count)
        _spriteArrow.color = SPRITE_ARROW_COLOR[_rewardIndex-1]; 
        else
        _spriteArrow.color = SPRITE_ARROW_COLOR[SPRITE_ARROW_COLOR.Count - 1];
        _labelPoint.text = ValhallaPayload.Instance.GetCelebrationStepScore(_rewardIndex).ToString();
        // The chest texture depends only on the collected state. A locked chest therefore shows
        // the closed image, greyed out above.
        if (ValhallaPayload.Instance.IsCelebrationRewardCollected(_rewardIndex))
            BuilderFactory.Instance.HandyBuild(_textureBoxStatus, BOX_OPENED_IMAGE_PATH, null, true);
        else
            BuilderFactory.Instance.HandyBuild(_textureBoxStatus, BOX_CLOSED_IMAGE_PATH, null, true);
    }
    #endregion
}
