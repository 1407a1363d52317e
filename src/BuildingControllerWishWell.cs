/*
 * Shows a floating wish button above the wish well while the shared wish-well payload reports gems
 * above zero. InitBuilding loads the button template, subscribes to payload updates and requests
 * the data. OnChanged requests it again when the highest wish-well level changes. The decoded
 * reply raises OnWishWellDataUpdated, which creates or removes the button.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingControllerWishWell : BuildingControllerNew
{
    private const string WISH_WELL_PATH = "Prefab/City/CollectionWishUI";
    
    private GameObject m_Template;
    private GameObject m_WishButton;
    
    /// <summary>
    /// Last highest wish-well level seen; OnChanged compares against it to notice an upgrade or a
    /// newly built well.
    /// </summary>
    private int m_CurrentLevel;
    
    public override void InitBuilding()
    {
        base.InitBuilding();

        m_Template = AssetManager.Instance.HandyLoad(WISH_WELL_PATH, null) as GameObject;
        
        WishWellPayload.Instance.onWishWellDataUpdated += OnWishWellDataUpdated;
        
        m_CurrentLevel = CityManager.inst.GetHighestBuildingLevelFor("wish_well");
        
        RequestWishWellData();
    }

    public override void Dispose()
    {
        base.Dispose();
        WishWellPayload.Instance.onWishWellDataUpdated -= OnWishWellDataUpdated;
    }
    
    public override void AddActionButton(ref List<CityCircleBtnPara> ftl)
    {
        base.AddActionButton(ref ftl);
        ftl.Add(CCBPair["wish"]);
    }

    private void OnWishWellDataUpdated()
    {
        if (WishWellPayload.Instance.gems > 0)
        {
            // Uses Unity's object-to-bool test, so a missing or destroyed button counts as absent.
            // An existing button is kept while gems stay positive.
            if (m_WishButton == false)
            {
                m_WishButton = GameObject.Instantiate<GameObject>(m_Template);
                m_WishButton.transform.parent = transform;
                m_WishButton.transform.localPosition = new Vector3(0f, 50f, -10f);
                m_WishButton.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
            }
        }
        else if (m_WishButton)
        {
            // The button is deactivated and detached first so it vanishes this frame, since
            // Destroy only takes effect at the end of the frame.
            m_WishButton.SetActive(false);
            m_WishButton.transform.parent = null;
            GameObject.Destroy(m_WishButton);
            m_WishButton = null;
        }
    }

    private void OnHandlePayload(bool ret, object data)
    {
        if (ret) WishWellPayload.Instance.Decode(data);
    }

    private void RequestWishWellData()
    {
        int level = CityManager.inst.GetHighestBuildingLevelFor("wish_well");
        // A level of 0 means no wish well is built, so nothing is requested.
        if (level > 0)
        {
            MessageHub.inst.GetPortByAction("Wishing:loadData").SendLoader(null, OnHandlePayload, true, false);
        }
    }
    
    public override void OnChanged()
    {
        base.OnChanged();

        int level = CityManager.inst.GetHighestBuildingLevelFor("wish_well");
        if (m_CurrentLevel != level)
        {
            m_CurrentLevel = level;
            RequestWishWellData();
        }
    }

}
