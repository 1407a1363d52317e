/*
 * Shows or hides the alliance-join entrance on the HUD, rechecking AllianceManager's
 * CanShowAllianceJoinEntrance every second and whenever alliance data updates. Pressing the
 * entrance asks the server for one recommended alliance and opens the gold-reward recommendation
 * popup for it.
 */
using UnityEngine;
using System.Collections;
using DB;
using UI;

public class AllianceJoinHUD : MonoBehaviour
{
    public GameObject rootNode;

    void OnEnable()
    {
        // Removing each handler before adding it keeps a single subscription when the component is
        // enabled again.
        Oscillator.Instance.secondEvent -= OnSecondEvent;
        Oscillator.Instance.secondEvent += OnSecondEvent;
        DBManager.inst.DB_Alliance.onDataUpdate -= OnAllianceDataUpdated;
        DBManager.inst.DB_Alliance.onDataUpdate += OnAllianceDataUpdated;
    }

    void OnDisable()
    {
        if (Oscillator.IsAvailable)
            Oscillator.Instance.secondEvent -= OnSecondEvent;
        DBManager.inst.DB_Alliance.onDataUpdate -= OnAllianceDataUpdated;
    }

    void Start()
    {
        // The entrance starts hidden until the first check shows it.
        rootNode.SetActive(false);
    }

    void OnSecondEvent(int time)
    {
        UpdateUI();
    }

    void OnAllianceDataUpdated(long allianceId)
    {
        UpdateUI();
    }

    void UpdateUI()
    {
        if (AllianceManager.Instance.CanShowAllianceJoinEntrance)
        {
            NGUITools.SetActive(rootNode, true);
        }
        else
        {
            if (rootNode.activeInHierarchy)
            {
                NGUITools.SetActive(rootNode, false);
            }
        }
    }

    public void OnEntrancePressed()
    {
        
        System.Collections.Hashtable data = new System.Collections.Hashtable();
        data.Add("lang", Language.Instance.GetAllianceLanguage());
        MessageHub.inst.GetPortByAction("Alliance:recommendOneAlliance").SendRequest(data, (ret, orgData) =>
            {
                if (ret)
                {
                    System.Collections.Hashtable hash = orgData as System.Collections.Hashtable;
                    if (hash != null)
                    {
                        AllianceSearchItemData itemData = new AllianceSearchItemData();
                        itemData.Decode(hash);
                        // An alliance ID of 0 means no alliance was recommended, so no popup
                        // opens.
                        if (itemData.allianceID != 0)
                        {
                            UIManager.inst.OpenPopup("Alliance/AllianceRecommendationGoldEntryPopup", new AllianceRecommendationGoldEntryPopup.Parameter() { allianceSearchItemData = itemData });
                        }
                    }
                }
            }, true); 
    }
}
