/*
 * Shows one trade help request in the alliance trade list. SetDetails stores the job, requester
 * and city location and fills in the portrait, name, power and resource icon. Rows for the
 * player's own request show the cancel button and a live countdown; all other rows show the send
 * button, which opens the send-resources popup. Cancelling or expiry triggers RefreshRequests on
 * the trade dialog, which destroys and rebuilds every row.
 */
using UnityEngine;
using System.Collections;
using DB;
using UI;

public class AllianceTradeRequestItem : MonoBehaviour
{
    public UITexture mPlayerIcon;
    public UILabel mPlayerName;
    public UILabel mPowerAmount;
    public UISprite mNeedIcon;
    public GameObject mSendBtn;
    public GameObject mCancelBtn;
    public UILabel mTimeLeft;
    /// <summary>
    /// Seconds left on the request; Update counts it down only on the player's own rows.
    /// </summary>
    private double _secondsLeft = 0;
    private long _jobID = 0;
    private long _uid = 0;
    private Coordinate _loc;
    public void SetDetails(long jobID, long UID, string playerName, string portrait, string customIconUrl, long lordTitleId, int power, CityManager.ResourceTypes resType, double timeLeft, Coordinate loc)
    {
        _jobID = jobID;
        _uid = UID;
        _loc = loc;
        _secondsLeft = timeLeft;
        CustomIconLoader.Instance.requestCustomIcon(mPlayerIcon, portrait, customIconUrl);
        LordTitlePayload.Instance.ApplyUserAvator(mPlayerIcon, lordTitleId);
        mPlayerName.text = playerName;
        mPowerAmount.text = Utils.FormatThousands(power.ToString());

        switch (resType)
        {
            case CityManager.ResourceTypes.FOOD:
                mNeedIcon.spriteName = "food_icon";
                break;
            case CityManager.ResourceTypes.WOOD:
                mNeedIcon.spriteName = "wood_icon";
                break;
            case CityManager.ResourceTypes.SILVER:
                mNeedIcon.spriteName = "silver_icon";
                break;
            case CityManager.ResourceTypes.ORE:
                mNeedIcon.spriteName = "ore_icon";
                break;
        }

        //If the UID is our user then display the cancel buttom else the Send button should be displayed
        if (UID == PlayerData.inst.uid)
        {
            mSendBtn.SetActive(false);
            mCancelBtn.SetActive(true);
            mTimeLeft.gameObject.SetActive(true);
        }
        else
        {
            mSendBtn.SetActive(true);
            mCancelBtn.SetActive(false);
            mTimeLeft.gameObject.SetActive(false);
        }
    }

    public void OnSendBtnPressed()
    {
        // A level of 0 is raised to 1 so the marketplace config lookup returns a row.
        int marketplaceLVL = CityManager.inst.GetHighestBuildingLevelFor("marketplace");
        if (marketplaceLVL < 1)
            marketplaceLVL = 1;

        BuildingInfo info = ConfigManager.inst.DB_Building.GetData("marketplace", marketplaceLVL);

        AllianceSendResources.Parameter param = new AllianceSendResources.Parameter();
        param.Uid = _uid;

        float tem = ConfigManager.inst.DB_BenefitCalc.GetFinalData(0, "calc_tradetax");
        param.TaxPercent = System.Math.Round(tem, 2); //Map the benefits calc for Broker Fee here

        // The capacity benefit is calculated from the marketplace's first benefit value.
        param.MaxResourceLoad = ConfigManager.inst.DB_BenefitCalc.GetFinalData((int)info.Benefit_Value_1, "calc_trade_capacity");
        param.TargetLocation = _loc;

        UIManager.inst.OpenPopup("AllianceSendTradePopup", param);
    }

    /// <summary>
    /// Sends the stored requester and job ID; the list is refreshed when the reply arrives, whether
    /// or not it succeeded.
    /// </summary>
    public void OnCancelBtnPressed()
    {
        Hashtable postData = Utils.Hash(
            "uid", _uid,
            "job_id", _jobID);

        MessageHub.inst.GetPortByAction("Alliance:cancelTradeHelp").SendRequest(postData, CancelCallback,true);
    }

    void CancelCallback(bool ret, object data)
    {
        Utils.FindClass<AllianceTradeDlg>().RefreshRequests();
    }

    /// <summary>
    /// After the countdown reaches zero, the refresh is requested on each frame until the rebuild
    /// destroys this row; rows whose server expiry has passed are then not recreated.
    /// </summary>
    void Update()
    {
        if (_uid == PlayerData.inst.uid)
        {
            _secondsLeft -= Time.deltaTime;
            if (_secondsLeft > 0)
            {
                mTimeLeft.text = Utils.ConvertSecsToString(_secondsLeft);
            }
            else
            {
                Utils.FindClass<AllianceTradeDlg>().RefreshRequests();
            }
        }        
    }
}
