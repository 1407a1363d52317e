/*
 * Two-choice confirmation popup filled from a Parameter. It shows either a plain yes button or a
 * priced activate button. It can also show a countdown that reads SuperDefendPayload's remaining
 * time each second. Yes runs its callback only when the player's currency covers coinCount;
 * otherwise it runs the not-enough callback and opens the IAP store. Either choice closes the
 * popup.
 */
using IxneLix;
using I2.Loc;
using UI;
using UnityEngine;

public class SuperDoubleButtonPopup : Popup {
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_ContentLabel;
    [SerializeField]
    private UILabel m_YesLabel;
    [SerializeField]
    private UILabel m_NoLabel;
    [SerializeField]
    private UIButton m_YesButton;
    [SerializeField]
    private UIButton m_NopButton;
    [SerializeField]
    private UIButton m_CloseButton;
    [SerializeField]
    private UIButton m_activateBtn;
    [SerializeField]
    private UILabel m_timeCount;
    [SerializeField]
    private UILabel m_activateLabel;
    [SerializeField]
    private UILabel m_coin;
    Parameter m_Parameter;
    public class Parameter : PopupParameter {
        public string title;
        public string content;
        public string yes;
        public string no;
        public bool showCoin;
        public bool showTime;
        public int coinCount;
        public System.Action yesCallback;
        public System.Action noCallback;
        public System.Action notEnoughGoldCallBack;
    }
    public override void OnOpen (UIControler.UIParameter orgParam) {
        base.OnOpen (orgParam);
        m_Parameter = orgParam as Parameter;
        // Paired with the unsubscribe in OnClose(UIParameter), so ticks stop once the popup
        // closes.
        Oscillator.Instance.secondEvent += OnSecond;
        UpdateUI ();
    }
    public override void OnClose (UIControler.UIParameter orgParam){
        base.OnClose (orgParam);
        Oscillator.Instance.secondEvent -= OnSecond;
    }

    /// <summary>
    /// Reads the remaining time from the payload rather than from the tick argument. It runs even
    /// when showTime is false, in which case the label is hidden.
    /// </summary>
    private void OnSecond(int time)
    {
         int leftSenconds = SuperDefendPayload.Instance.LeftTime;
         m_timeCount.text = Utils.XLAT("march_mega_rally_time_remaining_status",0,Utils.FormatTime(leftSenconds));
    }

    private void UpdateUI () {
        m_TitleLabel.text = m_Parameter.title;
        m_ContentLabel.text = m_Parameter.content;
        // In coin mode the activate button replaces the yes button, shows the yes text and is
        // priced at coinCount.
        if (m_Parameter.showCoin)
        {
            this.m_YesButton.gameObject.SetActive(false);
            this.m_activateBtn.gameObject.SetActive(true);
            this.m_activateLabel.text = this.m_Parameter.yes;
            Utils.SetPriceToLabel(this.m_coin, this.m_Parameter.coinCount);
        }
        else
        {
            m_YesButton.gameObject.SetActive(true);
            m_YesLabel.text = m_Parameter.yes;
            m_activateBtn.gameObject.SetActive(false);
        }
        
        if (m_Parameter.showTime)
        {
            m_timeCount.gameObject.SetActive(true);
            int leftSenconds = SuperDefendPayload.Instance.LeftTime;
            m_timeCount.text = Utils.XLAT("march_mega_rally_time_remaining_status",0,Utils.FormatTime(leftSenconds));
        }
        else
        {
            m_timeCount.gameObject.SetActive(false);
        }
        m_NoLabel.text = m_Parameter.no;
    }

    public void OnYes () {
        // The currency check applies even without showCoin. Example: currency 50 and coinCount 100
        // runs notEnoughGoldCallBack and opens the store; with coinCount 0, any non-negative
        // currency passes.
        if (PlayerData.inst.hostPlayer.Currency >= this.m_Parameter.coinCount)
        {
            if( m_Parameter.yesCallback != null)
                m_Parameter.yesCallback();
        }
        else
        {
            if(m_Parameter.notEnoughGoldCallBack != null)
                m_Parameter.notEnoughGoldCallBack();
            Utils.ShowIAPStore(null);
        }
        // Closes whether or not the purchase went through.
        OnClose ();
    }

    public void OnNo () {
        if (m_Parameter.noCallback != null)
            m_Parameter.noCallback ();
        OnClose ();
    }

    public void OnClose () {
        UIManager.inst.ClosePopup (ID, null);
    }
}
