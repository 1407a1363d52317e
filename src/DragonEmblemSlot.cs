/*
 * Draws one emblem slot from manager state. SetData looks up the emblem in the slot and the slot's
 * emblem type, and hides the whole slot when it is locked. Otherwise it shows either the equipped
 * emblem's level, unlocked benefit spots, quality tint and icon, or an empty frame. A click
 * reports the slot's emblem type and current emblem, which is null for an empty slot.
 */
using System;
using UnityEngine;

public class DragonEmblemSlot : MonoBehaviour
{
    public System.Action<long, DragonEmblemInfo> CallbackClick;

    public UILabel LabelEnhanceLevel;
    public Transform TransBenefitSpotRoot;
    public Transform TransEmptySpotRoot;
    public UITexture TexIcon;
    public UISprite SpriteFrame;
    public UISprite SpriteFrameColor;

    long emblemType;
    DragonEmblemInfo info;
    /// <summary>
    /// Path of the last icon built, kept so that SetData rebuilds the texture only when the emblem
    /// image changes.
    /// </summary>
    string imagePath;

    public void SetData(bool isLocked, int slotIndex, long skillID, System.Action<long, DragonEmblemInfo> callback)
    {
        info = DragonEmblemManager.Instance.GetEmblemInfoBySlot(slotIndex);
        this.emblemType = ConfigManager.inst.DB_DragonEmblemSlot.GetEmblemTypeBySlotID(slotIndex);
        this.CallbackClick = callback;

        // The listener is set before the lock check, but a locked slot is inactive and so gets no
        // clicks.
        UIEventListener.Get(SpriteFrame.gameObject).onClick = OnClick;
        gameObject.SetActive(!isLocked);
        if (isLocked)
            return;

        // The frame sprite is chosen by type, so type 2 uses the sprite emblem_slot_2.
        SpriteFrame.spriteName = "emblem_slot_" + emblemType;

        if (info != null)
        {
            LabelEnhanceLevel.text = "+" + info.level;

            // Shows either the filled or the empty marker at each index, so both roots need
            // matching child counts. For example, with three spots and only the first unlocked,
            // spot 0 is filled and spots 1 and 2 show empty.
            for (int i = 0; i < TransBenefitSpotRoot.childCount; i++)
            {
                // Check Spot Unlocked
                bool isUnlocked = DragonEmblemManager.Instance.IsBenefitUnlocked(info.internalId, skillID, i);
                Utils.SetActive(TransBenefitSpotRoot.GetChild(i).gameObject, isUnlocked);
                Utils.SetActive(TransEmptySpotRoot.GetChild(i).gameObject, !isUnlocked);
            }
            
            SpriteFrameColor.gameObject.SetActive(true);
            SpriteFrameColor.color = GetColor();

            // Icon and Color
            TexIcon.gameObject.SetActive(true);
            // Reopening with the same emblem keeps the existing texture instead of loading it
            // again.
            if (imagePath != info.ImagePath)
            {
                imagePath = info.ImagePath;
                BuilderFactory.Instance.HandyBuild(TexIcon, info.ImagePath);
            }
        }
        else
        {
            LabelEnhanceLevel.text = string.Empty;

            for (int i = 0; i < TransBenefitSpotRoot.childCount; i++)
            {
                Utils.SetActive(TransBenefitSpotRoot.GetChild(i).gameObject, false);
                Utils.SetActive(TransEmptySpotRoot.GetChild(i).gameObject, true);
            }

            SpriteFrameColor.gameObject.SetActive(false);

            TexIcon.gameObject.SetActive(false);
        }
    }

    void OnClick(GameObject go)
    {
        if (CallbackClick != null)
            CallbackClick(this.emblemType, this.info);
    }

    Color GetColor()
    {
        ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(info.itemID);
        // Qualities 1 to 5 each get a fixed tint, and any other value falls back to white.
        switch (itemInfo.Quality)
        {
            case 1:
                return Utils.GetColorFromHexAlpha(0x60B50096);
            case 2:
                return Utils.GetColorFromHexAlpha(0x0081CE96);
            case 3:
                return Utils.GetColorFromHexAlpha(0x9D00D596);
            case 4:
                return Utils.GetColorFromHexAlpha(0xFF830096);
            case 5:
                return Utils.GetColorFromHexAlpha(0xFAD20096);
            default:
                break;
        }

        return Color.white;
    }
}
