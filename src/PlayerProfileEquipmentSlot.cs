/*
 * Displays one equipment slot of the local player's hero or dragon knight. It shows the equipped
 * item's icon and quality, or a category placeholder with a dot when any item of that type sits in
 * the bag. It refreshes on enable, on Start and on hero or hero-inventory events for the local
 * player. Press and release show and hide an item tip, and a click opens the matching equipment
 * dialog.
 */
using UnityEngine;
using DB;
using UI;

public class PlayerProfileEquipmentSlot : MonoBehaviour
{
    [SerializeField] private GameObject m_Dot;
    [SerializeField] private GameObject m_Equipped;
    [SerializeField] private GameObject m_Unequipped;
	[SerializeField] private UITexture m_ItemIcon;
	[SerializeField] private UITexture m_ItemQuality;
    [SerializeField] private UITexture m_ItemCategory;

    [SerializeField] private HeroItemType m_EquipmentType;
    [SerializeField] private BagType m_BagType;

    [SerializeField] private Transform m_Border;

    /// <summary>
    /// OnEnable runs before Start the first time, so this flag skips that first refresh and leaves
    /// it to Start; later enables refresh directly.
    /// </summary>
    private bool m_Start = false;

    private InventoryItemData m_InventoryItemData;

    private void OnEnable()
    {
        if (m_Start)
        {
            UpdateCategory();
            UpdateSlot();
        }
        AddEventHandler();
    }

    private void OnDisable()
    {
        RemoveEventHandler();
    }

    void Start()
    {
        m_Start = true;
        UpdateCategory();
        UpdateSlot();
    }

    void UpdateCategory()
    {
        var path = ConfigEquipmentMainInfo.GetCategoryPath(m_EquipmentType, m_BagType);
        SetItemCategory(path);
        // Always shows the unequipped state first; UpdateSlot then switches to the equipped state
        // when an item is found.
        SetUnequipped(true);
    }

    void SetUnequipped(bool active)
    {
        if (m_Unequipped != null)
        {
            m_Unequipped.SetActive(active);            
        }
    }

    /// <summary>
    /// The slot id is looked up by the enum value of m_EquipmentType. It is 0 for other bag types
    /// or when there is no dragon knight data.
    /// </summary>
    long GetItemEquipId()
    {
        if (m_BagType == BagType.DragonKnight)
        {
            if (PlayerData.inst.dragonKnightData != null)
            {
                if (PlayerData.inst.dragonKnightData != null)
                {
                    return PlayerData.inst.dragonKnightData.equipments.GetSlotEquipID((int)m_EquipmentType);
                }
            }
        }
        else if (m_BagType == BagType.Hero)
        {
            return PlayerData.inst.heroData.equipments.GetSlotEquipID((int)m_EquipmentType);
        }
        return 0;
    }

    void UpdateSlot()
    {
        var itemEquipId = GetItemEquipId();
        // Reads the local player's own bag; the dot below marks an unequipped slot when the bag
        // holds any equipment of this type.
        var item = DBManager.inst.GetInventory(m_BagType).GetMyItemByItemID(itemEquipId);
        if(item != null)
        {
			BuilderFactory.Instance.HandyBuild(m_ItemIcon, item.equipment.ImagePath, null);
			BuilderFactory.Instance.HandyBuild(m_ItemQuality, item.equipment.QualityImagePath, null);

			m_Equipped.SetActive(true);
			m_Unequipped.SetActive(false);
			m_Dot.SetActive(false);
        }
        else
        {
            var isDotActive = DBManager.inst.GetInventory(m_BagType).HasMyEquipmentByType((int)m_EquipmentType);
            m_Equipped.SetActive(false);
            m_Unequipped.SetActive(true);
            m_Dot.SetActive(isDotActive);
        }
    }

	private void SetItemCategory(string path)
	{
		if (m_ItemCategory != null)
		{
			BuilderFactory.Instance.HandyBuild(m_ItemCategory, path, null);
		}
	}

    public void OnPressHandler()
    {
        var itemEquipId = GetItemEquipId();
        var item = DBManager.inst.GetInventory(m_BagType).GetMyItemByItemID(itemEquipId);
        if (item != null)
        {
            // The tip appears after a delay and is cancelled by OnReleaseHandler if the press ends
            // first.
            Utils.DelayShowTip(item.equipment.itemID, m_Border, item.itemId, item.uid);
        }
    }

    public void OnReleaseHandler()
    {
        Utils.StopShowItemTip();
    }

    void OnHeroDataUpdated(long uid)
    {
        // Events about other players are ignored, because the slot only shows the local player's
        // gear.
        if (uid == PlayerData.inst.uid)
        {
            UpdateCategory();
            UpdateSlot();
        }
    }

    void OnHeroInventoryDataUpdated(long uid, long itemId)
    {
        OnHeroDataUpdated(uid);
    }

	private void AddEventHandler()
	{
		DBManager.inst.DB_hero.onDataUpdated += OnHeroDataUpdated;
		// Hero inventory events are watched for every slot, including dragon knight slots.
		DBManager.inst.GetInventory(BagType.Hero).onDataUpdated += OnHeroInventoryDataUpdated;
	}

	private void RemoveEventHandler()
	{
		// Unsubscribes only while GameEngine.IsAvailable is true.
		if (GameEngine.IsAvailable)
		{
			DBManager.inst.DB_hero.onDataUpdated -= OnHeroDataUpdated;
			DBManager.inst.GetInventory(BagType.Hero).onDataUpdated -= OnHeroInventoryDataUpdated;
		}
	}

    public void OnClicked()
    {
        var param = new PlayerEquipmentDialog.Parameter();
        param.equipmentType = m_EquipmentType;
        param.bagType = m_BagType;
        // A hero slot opens the hero equipment dialog; every other bag type opens the dragon
        // knight one.
        if (m_BagType == BagType.Hero)
        {
            UIManager.inst.OpenDlg("PlayerProfile/PlayerEquipmentDlg", param, true, true, true);
        }
        else
        {
            UIManager.inst.OpenDlg("PlayerProfile/DragonKnightEquipmentDialog", param, true, true, true);
        }
    }
}
