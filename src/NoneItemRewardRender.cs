/*
 * Displays one non-item reward (prestige, crystal, valor coin or blessing) as an icon, a name and
 * a count, and shows a custom tooltip for it while pressed. FeedData stores the amount and type
 * and redraws at once. The press handler later reads the same stored type, so the tooltip always
 * matches the last data fed. Names and icon paths come from the ValhallaPayload singleton for
 * three of the types; blessing uses a fixed icon path and a localized key.
 */
using UnityEngine;

public class NoneItemRewardRender : MonoBehaviour
{
    public UITexture rewardImage;
    public UILabel rewardCount;
    public UILabel rewardDes;

    /// <summary>
    /// Kept after FeedData because OnRewardItemPress runs later, on input, and must build its tip
    /// for the same type.
    /// </summary>
    private long count;
    private ValhallaRewardType type;

    public void FeedData(long count, ValhallaRewardType type)
    {
        this.count = count;
        this.type = type;

        UpdateUI();
    }

    void UpdateUI()
    {
        // Any type the switch does not match leaves both strings empty, while the count below is
        // still written.
        string rewardImagePath = string.Empty;
        string rewardName = string.Empty;
        switch (type)
        {
            case ValhallaRewardType.Prestige:
                rewardImagePath = ValhallaPayload.Instance.SacrificePrestigeImagePath;
                rewardName = ValhallaPayload.Instance.SacrificePrestigeName;
                break;
            case ValhallaRewardType.Crystal:
                rewardImagePath = ValhallaPayload.Instance.SacrificeCrystalImagePath;
                rewardName = ValhallaPayload.Instance.SacrificeCrystalName;
                break;
            case ValhallaRewardType.ValorCoin:
                rewardName = ValhallaPayload.Instance.ValorCoinName;
                rewardImagePath = ValhallaPayload.Instance.ValorCoinImagePath;
                break;
            case ValhallaRewardType.Blessing:
                rewardName = Utils.XLAT("sanctum_blessing_value_name");
                rewardImagePath = "Texture/ItemIcons/item_sanctuary_blessing";
                break;
        }
        rewardDes.text = rewardName;
        BuilderFactory.Instance.HandyBuild(rewardImage, rewardImagePath, null);
        // The amount is printed in full with no short-thousands formatting, so 12500 shows as
        // "12500".
        rewardCount.text = count.ToString();
    }

    public void OnRewardItemPress()
    {
        string customName = string.Empty;
        string customIcon = string.Empty;
        string customDesc = string.Empty;
        // The tooltip is anchored to the reward image's transform.
        Transform border = rewardImage.transform;

        // Prestige, crystal and valor coin get a name, icon and description, blessing a name and
        // icon; any other type builds the tip from empty strings.
        switch (type)
        {
            case ValhallaRewardType.Prestige:
                customIcon = ValhallaPayload.Instance.SacrificePrestigeImagePath;
                customName = ValhallaPayload.Instance.SacrificePrestigeName;
                customDesc = Utils.XLAT("item_alliance_hero_honor_description");
                break;
            case ValhallaRewardType.Crystal:
                customIcon = ValhallaPayload.Instance.SacrificeCrystalImagePath;
                customName = ValhallaPayload.Instance.SacrificeCrystalName;
                customDesc = Utils.XLAT("item_alliance_hero_hall_crystals_description");
                break;
            case ValhallaRewardType.ValorCoin:
                customIcon = ValhallaPayload.Instance.ValorCoinImagePath;
                customName = ValhallaPayload.Instance.ValorCoinName;
                customDesc = Utils.XLAT("item_alliance_hero_coin_description");
                break;
            case ValhallaRewardType.Blessing:
                customIcon = "Texture/ItemIcons/item_sanctuary_blessing";
                customName = Utils.XLAT("sanctum_blessing_value_name");
                break;
        }
        // The frame texture is the same for every type, and blessing passes an empty description
        // because its case sets none.
        Utils.ShowCustomItemTip(new ItemTipCustomInfo.ItemTipData("", customName, customDesc, customIcon, "Texture/Equipment/frame_equipment_5"), border);
    }

    /// <summary>
    /// Paired with OnRewardItemPress: the tip stays up only while the press lasts.
    /// </summary>
    public void OnRewardItemRelease()
    {
        Utils.StopShowItemTip();
    }
}
