/*
 * Popup that describes an idle building and grants idle rewards when it is dismissed. OnShow looks
 * up the building's idle info. On the first showing of a day for that building type, it displays
 * the first intro and records the time; later showings that day use a random common line instead.
 * Clicking the panel may advance a first showing to its second intro. Otherwise CheckRewards
 * closes the popup, raises the daily count that BuildingHintManager checks, and requests rewards
 * from the server to animate.
 */
using System.Collections;
using UnityEngine;

public class BuildingHintPopup : UI.Popup
{
    public class Parameter : UI.Popup.PopupParameter
    {
        public string buildingType;
    }

    /// <summary>
    /// Port for the idle-building rewards request, looked up when the popup object is created.
    /// </summary>
    HubPort mPortIdleBuildingRewards = MessageHub.inst.GetPortByAction("City:idleBuildingRewards");
    string buildingType;
    BuildingIdleInfo bii;
    /// <summary>
    /// 1 after OnShow, and 2 once the second intro has been shown.
    /// </summary>
    int step;
    const string hasIdle = "hasshowidle";

    public UILabel LB_description;

    /// <summary>
    /// True when the text is a random common line, which has no second step.
    /// </summary>
    bool isRandomStr;

    void CheckRewards()
    {
        UI.UIManager.inst.ClosePopup(ID);
        //show the rewards and close the popup.
        int showcount = PlayerPrefsEx.GetInt(BuildingHintManager.recordcount);
        showcount++;
        PlayerPrefsEx.SetInt(BuildingHintManager.recordcount, showcount);
        // Each reply key except "ret" whose value parses as an integer becomes a reward of that
        // resource type, and unknown keys count as food. For example, {ret:1, wood:"500"} yields
        // one wood reward of 500.
        mPortIdleBuildingRewards.SendRequest(null, (bool ret, object obj) => {
            if (obj == null)
                return;
            // Clears rewards left over from earlier collections before adding these.
            RewardsCollectionAnimator.Instance.Clear();
            Hashtable data = obj as Hashtable;
            foreach (DictionaryEntry de in data)
            {
                if (de.Key.ToString() == "ret")
                    continue;
                ResRewardsInfo.Data resData = new ResRewardsInfo.Data();
                int result;
                if (!int.TryParse(de.Value.ToString(), out result))
                    continue;

                resData.count = result;
                switch (de.Key.ToString())
                {
                    case "food":
                        resData.rt = ResRewardsInfo.ResType.Food;
                        break;
                    case "wood":
                        resData.rt = ResRewardsInfo.ResType.Wood;
                        break;
                    case "ore":
                        resData.rt = ResRewardsInfo.ResType.Ore;
                        break;
                    case "silver":
                        resData.rt = ResRewardsInfo.ResType.Silver;
                        break;
                    case "steel":
                        resData.rt = ResRewardsInfo.ResType.Steel;
                        break;
                    case "coin":
                        resData.rt = ResRewardsInfo.ResType.Coin;
                        break;
                    default:
                        resData.rt = ResRewardsInfo.ResType.Food;
                        break;
                }
                RewardsCollectionAnimator.Instance.Ress.Add(resData);
            }

            RewardsCollectionAnimator.Instance.CollectResource();
        }, true);
    }

    public void OnClickPanel()
    {
        if (step == 1 && !isRandomStr)// only first one need to show 2 step of content
        {
            // When there is no second intro, the click goes straight to the rewards.
            if (bii.intro_2 != null)
            {
                LB_description.text = I2.Loc.ScriptLocalization.Get(bii.intro_2);
                step = 2;
            }
            else
            {
                CheckRewards();
            }
        }
        else
        {
            CheckRewards();
        }
    }

    public string GetRandomString()
    {
        var count = ConfigManager.inst.DB_BuildingIdleCommon.GetBuildingIdleCommonCount();
        // Draws a number with Utils.RndRange from 1 and the row count, then looks up the row whose
        // id is that number as a string.
        var rng = Utils.RndRange(1, count);
        var bc = ConfigManager.inst.DB_BuildingIdleCommon.GetBuildingIdleCommonInfo(rng.ToString());
        return bc.content;
    }

    public override void OnShow(UI.UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        buildingType = (orgParam as Parameter).buildingType;
        bii = ConfigManager.inst.DB_BuildingIdle.GetBuildingIdleInfoByBuildingType(buildingType);
        string describe = null;
        // The key combines the building type with a fixed suffix, so each building type keeps its
        // own first-of-day record.
        if (!PlayerPrefsEx.HasKey(buildingType + hasIdle))
        {
            PlayerPrefsEx.SetString(buildingType + hasIdle, NetServerTime.inst.UpdateTime.ToString());
            describe = I2.Loc.ScriptLocalization.Get(bii.intro_1);
            isRandomStr = false;
        }
        else
        {
            double value = 0d;
            DB.DatabaseTools.UpdateData(PlayerPrefsEx.GetString(buildingType + hasIdle), ref value);
            double recordvalue = value;
            bool istoday = NetServerTime.inst.IsToday(recordvalue);
            if (istoday)
            {
                //random sentence.not the strongholdtalk.
                describe = GetRandomString();
                isRandomStr = true;
            }
            else//a new day,record time, 
            {
                PlayerPrefsEx.SetString(buildingType + hasIdle, NetServerTime.inst.UpdateTime.ToString());
                describe = I2.Loc.ScriptLocalization.Get(bii.intro_1);
                isRandomStr = false;
            }
        }
        // A random line is still a localization key and must be translated here, while the intro
        // text was already translated above.
        if (isRandomStr)
        {
            LB_description.text = I2.Loc.ScriptLocalization.Get(describe);
        }
        else
        {
            LB_description.text = describe;
        }
        // Reset on each showing so a reopened popup starts at its first step.
        step = 1;
    }

    public override void OnHide(UI.UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
    }
}
