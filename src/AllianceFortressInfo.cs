/*
 * Fills a fortress summary widget with its state text, current and full durability, a
 * state-specific garrison label and a troop count, and shows a countdown only while a
 * construction, repair or demolition job runs. SeedData stores the coordinate and fortress data,
 * renders once, and on its first call subscribes Process to the Oscillator's per-second event, so
 * UpdateData re-renders every second. Clear unsubscribes and resets the flag, so a later SeedData
 * subscribes again.
 */
using UnityEngine;
using DB;
using I2.Loc;

public class AllianceFortressInfo : MonoBehaviour {
	public Icon defaultGroup;
    public GameObject timeGroup;
    public UILabel remainTime;

	private Coordinate cor;
	private bool hasInited = false;
    private AllianceFortressData afd;

    public void SeedData(Coordinate location, AllianceFortressData afd )
	{
		cor = location;
        this.afd = afd;
		UpdateData();
		
		// hasInited keeps repeated SeedData calls from adding Process to secondEvent more than
		// once; each extra subscription would run UpdateData one more time per tick.
		if(!hasInited)
		{
			AddEventHandler();
		}
	}

    void UpdateData()
    {
        // With no data nothing is touched, so the widget keeps whatever it showed last.
        if(afd == null)
        {
            Debug.LogWarning("lack AllianceFortressData!!");
            return;
        }

        //state
        string state = PVPFortressBanner.GetStateString(afd.State);
        //耐久
        string hp = AllianceBuildUtils.CalcCurrentFortressDurabilityByFortressId(afd.fortressId) + "/" + AllianceBuildUtils.GetFullDurability(afd.ConfigId);
        //驻军
        string troopType = GetTroopType(afd.State);
        //部队
        string count = AllianceBuildUtils.GetCurrentTroopCount(afd) + "/" + AllianceBuildUtils.GetMaxTroopCount(afd);
        // With no marches the count reads "0/0" even when the maximum is positive; a maximum of 5
        // shows "0/0", not "0/5".
        if (afd.Troops.Count == 0)//无行军队伍显示0
        {
            count = "0/0";
        }

        // Only these three states have a running job, so only they show the timer, refreshed each
        // second with the remaining job time.
        switch((afd.State))
        {
            case "building":
            case "repairing":
            case "demolishing":
                timeGroup.SetActive(true);

                long timeLeft = AllianceBuildUtils.GetBuildingJobLeftTime(afd);
                remainTime.text = Utils.FormatTime(timeLeft, true, false, true);
                break;
            default:
                timeGroup.SetActive(false);
                break;
        }

        defaultGroup.SetData(null, state, hp, troopType, count);
    }
	
	public void Clear()
	{
		RemoveEventHandler();
	}
	
	private void AddEventHandler()
	{
		hasInited = true;

		Oscillator.Instance.secondEvent += Process;
	}
	
	private void Process( int time )
	{
		UpdateData();
	}
	
	private void RemoveEventHandler()
	{
		hasInited = false;

		// The Oscillator may already be gone during teardown, so Instance is only touched when
		// IsAvailable reports it exists.
		if (Oscillator.IsAvailable)
		{
			Oscillator.Instance.secondEvent -= Process;
		}
	}

    /// <summary>
    /// Any state not listed, including null, falls through to the generic troops label.
    /// </summary>
    public string GetTroopType(string state)
    {
        switch(state)
        {
            case "building":
                return Utils.XLAT("alliance_fort_constructing_troops");
            case "defending":
                return Utils.XLAT("alliance_fort_garrisoned_troops");
            case "repairing":
                return Utils.XLAT("alliance_fort_repairing_troops");
            case "demolishing":
                return Utils.XLAT("alliance_fort_demolishing_troops");
        }

        return Utils.XLAT("alliance_fort_troops");
    }
}
