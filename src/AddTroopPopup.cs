/*
 * Shows how many of the player's own troops are stationed on a tile against how many the player
 * could still station there, as a "mine/max" label and a fill slider. ShowPopup first resets the
 * display and then picks a capacity source by tile type. Wonders and wonder towers get the
 * capacity passed straight into a loader callback. Fortresses and other alliance buildings read
 * MaxTroopsCount from the tile's data once their loader calls back. Every successful path ends in
 * ShowTroop, which totals marches from the tile's troop dictionary and hands the numbers to
 * UpdateUI.
 */
using System;
using DB;
using UI;
using UnityEngine;

public class AddTroopPopup : MonoBehaviour
{
    [Serializable]
    protected class Panel
    {
        public UILabel labelTroopCount;
        public UISlider sliderTroopCount;
    }

    [SerializeField]
    Panel panel;

    public void ShowPopup(TileData tileData, long myMaxTroopCount, bool isAcMarch = false)
    {
        gameObject.SetActive(true);
        // The label and slider are reset first because every branch fills them only inside a
        // loader callback. Until that callback runs, old values would stay on screen, and they
        // stay for good when a branch exits without calling ShowTroop.
        panel.labelTroopCount.text = "0/0";
        panel.sliderTroopCount.value = 0f;

        // The data and the tile type must both match, or the tile falls through to the later
        // branches. Each branch returns, so only one loader ever runs.
        if (tileData.WonderTowerData != null && tileData.TileType == TileType.WonderTower)
        {
            var towerData = tileData.WonderTowerData;
            WonderUtils.LoadWonderTowerCapacity(towerData.WORLD_ID, towerData.TOWER_ID, (capacity) =>
            {
                ShowTroop(towerData.Troops, myMaxTroopCount, capacity);
            });
            return;
        }

        if (tileData.WonderData != null && tileData.TileType == TileType.Wonder)
        {
            var wonderData = tileData.WonderData;
            WonderUtils.LoadWonderCapacity(wonderData.WORLD_ID, (capacity) =>
            {
                ShowTroop(wonderData.Troops, myMaxTroopCount, capacity);
            });
            return;
        }

        // A fortress with no data keeps the reset "0/0". The callback reads MaxTroopsCount only
        // after the loader finishes, and isAcMarch switches the garrison read from Troops to
        // AcTroops.
        if (tileData.TileType == TileType.AllianceFortress)
        {
            var fortressData = tileData.FortressData;
            if (fortressData == null)
                return;
            AllianceBuildUtils.LoadMaxTroopCount(fortressData, isAcMarch, () =>
            {
                ShowTroop(isAcMarch ? fortressData.AcTroops : fortressData.Troops, myMaxTroopCount, fortressData.MaxTroopsCount);
            });
            return;
        }
        // All remaining alliance building types share one loader, and the switch runs inside its
        // callback. Types with no case, or with null data, leave the display at "0/0". Only the
        // temple case honours isAcMarch.
        AllianceBuildUtils.LoadAllianceBuildingMaxTroopCount(tileData.Location, tileData.TileType, isAcMarch, () =>
        {
            switch (tileData.TileType)
            {
                case TileType.AllianceHospital:
                    if (tileData.HospitalData != null)
                    {
                        ShowTroop(tileData.HospitalData.Troops, myMaxTroopCount, tileData.HospitalData.MaxTroopsCount);
                    }
                    break;
                case TileType.AlliancePortal:
                    if (tileData.PortalData != null)
                    {
                        ShowTroop(tileData.PortalData.Troops, myMaxTroopCount, tileData.PortalData.MaxTroopsCount);
                    }
                    break;
                case TileType.AllianceSuperMine:
                    if (tileData.SuperMineData != null)
                    {
                        ShowTroop(tileData.SuperMineData.Troops, myMaxTroopCount, tileData.SuperMineData.MaxTroopsCount);
                    }
                    break;
                case TileType.AllianceTemple:
                    if (tileData.TempleData != null)
                    {
                        ShowTroop(isAcMarch ? tileData.TempleData.AcTroops : tileData.TempleData.Troops, myMaxTroopCount, tileData.TempleData.MaxTroopsCount);
                    }
                    break;
                case TileType.AllianceValhalla:
                    if (tileData.ValhallaData != null)
                    {
                        ShowTroop(tileData.ValhallaData.Troops, myMaxTroopCount, tileData.ValhallaData.MaxTroopsCount);
                    }
                    break;
                case TileType.AllianceWarehouse:
                    if (tileData.WareHouseData != null)
                    {
                        ShowTroop(tileData.WareHouseData.Troops, myMaxTroopCount, tileData.WareHouseData.MaxTroopsCount);
                    }
                    break;
            }
        });
    }

    /// <summary>
    /// The troops dictionary maps a player uid to that player's march id. Both counts come from
    /// looking those marches up in DB_March.
    /// </summary>
    void ShowTroop(System.Collections.Generic.Dictionary<long, long> troops, long myMaxTroopCount, long targetMaxTroopCount)
    {
        long myTroopCount = GetMyTroopCount(troops);
        long targetOwnedTotalTroopCount = GetTargetOwnedTroopCount(troops);
        UpdateUI(myTroopCount, myMaxTroopCount, targetOwnedTotalTroopCount, targetMaxTroopCount);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }


    void UpdateUI(long myTroopCount, long myMaxTroopCount, long targetOwnedTotalTroopCount, long targetMaxTroopCount)
    {
        long myCurrentTroopCount = myTroopCount;
        // The room left on the target is capped by how many troops the player can send. Example:
        // myMax 5000, target max 20000, already 18000 → min(5000, 2000) = 2000, so 1000 own troops
        // show "1000/2000" with the slider at 0.5.
        long maxOwnableTroopCount = Math.Min(myMaxTroopCount, targetMaxTroopCount - targetOwnedTotalTroopCount);
        // Clamped so that a garrison already over capacity shows 0 rather than a negative number.
        maxOwnableTroopCount = Math.Max(maxOwnableTroopCount, 0);
        panel.labelTroopCount.text = string.Format("{0}/{1}", myCurrentTroopCount, maxOwnableTroopCount);
        // The divisor is at least 1, so a zero maximum does not divide by zero.
        panel.sliderTroopCount.value = myCurrentTroopCount * 1f / Math.Max(maxOwnableTroopCount, 1);
    }

    public void OnConfirmButtonClick()
    {
        Hide();
    }

    public void OnCancelButtonClick()
    {
        UIManager.inst.CloseDlg(null);
    }

    long GetMyTroopCount(System.Collections.Generic.Dictionary<long, long> troops)
    {
        long marchId = 0;
        // Only the entry keyed by the local player's uid counts; a player with no march on the
        // tile yields 0.
        if (troops.ContainsKey(PlayerData.inst.uid))
        {
            marchId = troops[PlayerData.inst.uid];
            var marchData = DBManager.inst.DB_March.Get(marchId);
            return marchData.troopsInfo.totalCount;
        }
        return 0;
    }

    long GetTargetOwnedTroopCount(System.Collections.Generic.Dictionary<long, long> troops)
    {
        long count = 0;
        // Sums every march on the tile, including the player's own, so the player's troops also
        // count against the remaining room.
        foreach (var marchId in troops.Values)
        {
            var marchData = DBManager.inst.DB_March.Get(marchId);
            count += marchData.troopsInfo.totalCount;
        }
        return count;
    }
}
