/*
 * Renders one rank range of the alliance-war reward table: a rank label, a grid of alliance reward
 * items, and a grid of individual rewards led by a fund entry and an honor entry. FeedData stores
 * an AllianceRewardGroupData and builds all rows at once. ClearData releases and destroys every
 * row this render created, so its owner calls it before destroying the group.
 * AllianceRewardGroupData carries the rank bounds, fund, honor and item-to-count maps that
 * AllianceRewardInstructionPopup fills in.
 */
using static Reward;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class AllianceRewardGroupRender : MonoBehaviour
{
    private const string SINGLE_RANK = "alliance_warfare_rank_single_name";
    private const string MULTI_RANK = "alliance_warfare_rank_multiple_name";
    private const string ALLIANCE_REWARD = "id_alliance_rewards";
    private const string SINGLE_REWARD = "id_individual_rewards";
    public UILabel rank;
    public UILabel allianceRewardTitle;
    public UILabel individualRewardTitle;
    public UIGrid allianceGrid;
    public UIGrid individualGrid;
    public GameObject itemTemplate;
	public GameObject fundTemplate;
	public GameObject honorTemplate;

    private AllianceRewardGroupData data;
    private List<IAPDailyRewardItemRender> allianceItems = new List<IAPDailyRewardItemRender>();
    private List<IAPDailyRewardItemRender> individualItems = new List<IAPDailyRewardItemRender>();
	private List<AllianceFundRender> fundList = new List<AllianceFundRender> ();
	private List<PersonalHonorRender> honorList = new List<PersonalHonorRender> ();

    public AllianceRewardGroupData Data
    {
        get { return this.data; }
    }

    /// <summary>
    /// The data is stored even when null, but the UI is then left untouched.
    /// </summary>
    public void FeedData(AllianceRewardGroupData data)
    {
        this.data = data;
        if (data == null)
            return;
        UpdateUI();
    }

    void UpdateUI()
    {
        // This text is always replaced by UpdateRank below.
        rank.text = "Rank";
        allianceRewardTitle.text = Utils.XLAT(ALLIANCE_REWARD);
        individualRewardTitle.text = Utils.XLAT(SINGLE_REWARD);
        UpdateRank();
        UpdateAllianceRewards();
        UpdateIndividualRewards();
    }

    void UpdateRank()
    {
        Dictionary<string, string> tranParams = new Dictionary<string, string>();
        // Equal bounds use the single-rank key, e.g. 1..1 passes "0" = "1". Otherwise the range
        // key gets both bounds, e.g. 4..10 passes "0" = "4" and "1" = "10".
        if (data.rankMin == data.rankMax)
        {
            tranParams.Add("0", data.rankMin.ToString());
            rank.text = I2.Loc.ScriptLocalization.GetWithPara(SINGLE_RANK, tranParams);
        }
        else
        {
            tranParams.Add("0", data.rankMin.ToString());
            tranParams.Add("1", data.rankMax.ToString());
            rank.text = I2.Loc.ScriptLocalization.GetWithPara(MULTI_RANK, tranParams);
        }
    }

    void UpdateAllianceRewards()
    {
        if (data.allianceRewards != null)
        {
            foreach (var item in data.allianceRewards)
            {
                var itemObj = GameObject.Instantiate(itemTemplate) as GameObject;
                itemObj.transform.parent = allianceGrid.transform;
                itemObj.transform.localPosition = Vector3.zero;
                itemObj.transform.localScale = Vector3.one;
                itemObj.SetActive(true);

                var render = itemObj.GetComponent<IAPDailyRewardItemRender>();
                // Each dictionary entry becomes one row, showing the item and its count.
                ItemStaticInfo itemInfo = item.Key;
                int value = item.Value;
                render.SetData(itemInfo, value);
                allianceItems.Add(render);
            }
            allianceGrid.Reposition();
        }
    }

    void UpdateIndividualRewards()
    {
		// The fund and honor rows are added only when individualRewards is non-null, and always
		// ahead of the individual items in the grid.
		if (data.individualRewards != null) 
		{
			var fundObj = NGUITools.AddChild (individualGrid.gameObject, fundTemplate);
			NGUITools.SetActive (fundObj, true);
			var fundRender = fundObj.GetComponent<AllianceFundRender> ();
			fundRender.FeedData (data.fund);
			fundList.Add (fundRender);

			var honorObj = NGUITools.AddChild (individualGrid.gameObject, honorTemplate);
			NGUITools.SetActive (honorObj, true);
			var honorRender = honorObj.GetComponent<PersonalHonorRender> ();
			honorRender.FeedData (data.honor);
			honorList.Add (honorRender);

			foreach (var item in data.individualRewards) 
			{
				var itemObj = GameObject.Instantiate (itemTemplate) as GameObject;
				itemObj.transform.parent = individualGrid.transform;
				itemObj.transform.localPosition = Vector3.zero;
				itemObj.transform.localScale = Vector3.one;
				itemObj.SetActive (true);

				var render = itemObj.GetComponent<IAPDailyRewardItemRender> ();
				ItemStaticInfo itemInfo = item.Key;
				int value = item.Value;
				render.SetData (itemInfo, value);
				individualItems.Add (render);
			}
			individualGrid.Reposition ();
		}
    }

    public void ClearData()
    {
        for (int i = 0; i < allianceItems.Count; i++)
        {
            allianceItems[i].transform.parent = null;
            // Item rows are released before their objects are destroyed. Fund and honor rows are
            // only destroyed.
            allianceItems[i].Release();
            allianceItems[i].gameObject.SetActive(false);
            GameObject.Destroy(allianceItems[i].gameObject);
        }
        allianceItems.Clear();

        for (int i = 0; i < individualItems.Count; i++)
        {
            individualItems[i].transform.parent = null;
            individualItems[i].Release();
            individualItems[i].gameObject.SetActive(false);
            GameObject.Destroy(individualItems[i].gameObject);
        }
        individualItems.Clear();

		for (int i = 0; i < fundList.Count; i++)
		{
			fundList[i].transform.parent = null;
			fundList[i].gameObject.SetActive(false);
			GameObject.Destroy(fundList[i].gameObject);
		}
		fundList.Clear();

		for (int i = 0; i < honorList.Count; i++)
		{
			honorList[i].transform.parent = null;
			honorList[i].gameObject.SetActive(false);
			GameObject.Destroy(honorList[i].gameObject);
		}
		honorList.Clear();
    }
}

public class AllianceRewardGroupData
{
    public int rankMin;
    public int rankMax;
    public int fund;
    public int honor;
    /// <summary>
    /// Both maps are keyed by item info, so each item appears at most once per group with one
    /// count.
    /// </summary>
    public Dictionary<ItemStaticInfo, int> allianceRewards;
    public Dictionary<ItemStaticInfo, int> individualRewards;
}
