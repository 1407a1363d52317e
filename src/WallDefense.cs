/*
 * Shows the city wall's defense state as burning, needing repair or intact, and lets the player
 * request putting out the fire or adding defense. On show it focuses the city view on the walls
 * building. UpdateUI then rebuilds the whole panel from the player's city data, the wall-fire job,
 * game config and server time on every Update call. The two buttons only send requests by action
 * name and ignore the response; the panel shows the new state on a later refresh.
 */
using System.Collections;
using I2.Loc;
using UI;
using UnityEngine;


public class WallDefense:Dialog
{
    public UIWidget AlignTarget;
    public UIButton m_Extinguish;
    public UIButton m_IncreaseDefense;
    public GameObject m_CoolDown;
    public UISlider m_Slider;
    public UILabel m_DefenseLabel;
    public UILabel m_TipLabel;
    public UILabel m_BurnLabel;
    public UILabel m_IncreaseLabel;
    public UILabel m_CoolDownTimer;
    public UILabel m_IncreaseValue;
    public GameObject m_BottomNode;
    public UISprite m_SliderBar;
    public TweenAlpha m_TweenAlpha;
    public float ZoomFocusDis = 400f;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        var building = CitadelSystem.inst.GetBuildingByType("walls");
        // Frames the walls building using AlignTarget and ZoomFocusDis.
        CitadelSystem.inst.FocusConstructionBuilding(building.gameObject,AlignTarget, ZoomFocusDis);
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
    }

    public void OnExtinguish()
    {
        DB.CityData city = PlayerData.inst.playerCityData;
        Hashtable data = new Hashtable();
        data["city_id"] = city.cityId;
        // Sends only the city id to the outfire action; no response handler is attached here.
        MessageHub.inst.GetPortByAction("City:outfire").SendRequest(data);          
    }

    public void OnIncrease()
    {
        DB.CityData city = PlayerData.inst.playerCityData;
        Hashtable data = new Hashtable();
        data["city_id"] = city.cityId;
        MessageHub.inst.GetPortByAction("City:addCityDefenseValue").SendRequest(data);
    }

    private void UpdateUI()
    {
        GameConfigInfo cfg = ConfigManager.inst.DB_GameConfig.GetData("increase_city_defense_value");        
        // Shows the configured defense gain as text with a leading plus sign.
        m_IncreaseValue.text = "+" + cfg.ValueString;
        
        JobHandle job = JobManager.Instance.GetSingleJobByClass(JobEvent.JOB_WALL_ONFIRE);
        DB.CityData city = PlayerData.inst.playerCityData;

        // Without an unfinished fire job, endTime is the current server time and elapsed time is
        // 0, so remainTime below is 0 and the wall counts as not burning.
        long endTime = job != null && !job.IsFinished() ? job.EndTime():NetServerTime.inst.ServerTimestamp;
        long startTime = job != null && !job.IsFinished() ? NetServerTime.inst.ServerTimestamp - job.StartTime():0;
        double burnSpeed = AllianceBuildUtils.BurningSpeedInSecond;
        // Defense is projected from the stored value minus burning since the job started. For
        // example, 1000 stored, 0.5 per second and 120 seconds elapsed give 940.
        double defense = city.defenseValue - burnSpeed * startTime;
        double defenseLimit = Utils.GetWallDefenceLimit();
        bool isDefenseLimited = defense < defenseLimit;

        GameConfigInfo cdCfg = ConfigManager.inst.DB_GameConfig.GetData("increase_city_defense_period");
        int cd = cdCfg.ValueInt;
        long coolDownTime = NetServerTime.inst.ServerTimestamp - city.lastCityDefenseTime;
        // The increase is off cooldown once the seconds since the last increase reach the
        // configured period.
        bool bUseCD = coolDownTime >= cd;
        long remainTime = endTime - NetServerTime.inst.ServerTimestamp;

        bool isBurning = remainTime > 0;
        m_BottomNode.SetActive(isBurning || isDefenseLimited);
        
        if (isBurning || isDefenseLimited)
        {
            m_SliderBar.color = Color.red;
            m_TweenAlpha.enabled = true;
        }
        else
        {
            m_SliderBar.color = new Color(0.21960784f, 0.73333335f, 0.9882353f);
            m_TweenAlpha.enabled = false;
        }                        
        if (isBurning)
        {
            // Only while burning is the projected value clamped to between 0 and the limit.
            defense = System.Math.Min(defense,defenseLimit);
            defense = System.Math.Max(0,defense);

            m_TipLabel.text = ScriptLocalization.Get("walls_defense_status_burning", true);
            m_TipLabel.color = Color.red;
            m_BurnLabel.text = string.Format(ScriptLocalization.Get("walls_defense_burning_description", true), Utils.FormatTime(remainTime));
            // Burn per minute is rounded to the nearest whole number; for example, 0.51 per second
            // gives 30.6 + 0.5 = 31.1, shown as 31.
            m_IncreaseLabel.text = string.Format(ScriptLocalization.Get("walls_defense_increase_defense_loss_description", true),((int)(burnSpeed*60+0.5)).ToString());            
        }
        else if (isDefenseLimited)
        {
            m_TipLabel.text = ScriptLocalization.Get("walls_defense_status_repair", true);
            m_TipLabel.color = Color.yellow;
            m_BurnLabel.text = ScriptLocalization.Get("walls_defense_not_burning_description", true);
            m_IncreaseLabel.text = ScriptLocalization.Get("walls_defense_increase_defense_description", true);
        }
        else
        {
            m_TipLabel.text = ScriptLocalization.Get("walls_defense_status_intact", true);
            m_TipLabel.color = Color.green;
            m_BurnLabel.text = ScriptLocalization.Get("walls_defense_not_burning_description", true);
            m_IncreaseLabel.text = ScriptLocalization.Get("walls_defense_increase_defense_description", true);
        }                   
        m_Extinguish.isEnabled = isBurning;
        // The increase button is hidden only while defense is below the limit and still cooling
        // down, when the cooldown node shows instead; it is enabled only when defense is below the
        // limit.
        m_IncreaseDefense.gameObject.SetActive(!isDefenseLimited || bUseCD);
        m_IncreaseDefense.isEnabled = isDefenseLimited;
        m_CoolDown.SetActive(isDefenseLimited && !bUseCD);
        m_CoolDownTimer.text = Utils.FormatTime(cd - coolDownTime);
        // Slider fill is defense divided by the limit; the label shows both values truncated to
        // whole numbers and formatted by FormatThousands.
        m_Slider.value = (float) (defense/defenseLimit);
        m_DefenseLabel.text = string.Format(ScriptLocalization.Get("id_uppercase_city_defense", true) + ": {0}/{1}"
            , Utils.FormatThousands(((int) defense).ToString()), Utils.FormatThousands(((int)defenseLimit).ToString()));

    }

    private void Update()
    {
        // Rebuilds the panel on every Update call, so the countdowns and projected defense keep
        // following server time.
        UpdateUI();
    }

}
