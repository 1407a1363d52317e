/*
 * Puts Alipay and WeChat Pay on Android behind one payment wrapper. Setup calls go to both
 * provider singletons, and Buy opens a payment-mode popup that routes the purchase to the provider
 * the player picks. Choosing None broadcasts a purchase error with an empty message.
 */
using UnityEngine;
using Ixnelix.Abstract;


public class AlipayWechatAndroid : BasePaymentWrapper
{
    const string FUNC_PAYMENT_INITIALIZE_SUCCESS = "OnPaymentInitializeSuccess";
    const string FUNC_PAYMENT_INITIALIZE_ERROR = "OnPaymentInitializeError";

    //function names
    private const string FUNC_NAME_PURCHASE_ERROR = "OnPaymentPurchaseError";
    private const string FUNC_NAME_PAYMENT_PURCHASE_SUCCESS = "OnPaymentPurchaseSuccess";

    static AlipayWechatAndroid _instance;
    private static readonly object locker = new object();
    string _targetGameObjectName;
    GameObject _targetGameObject;

    public static AlipayWechatAndroid Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (AlipayWechatAndroid.locker)
                {
                    _instance = new AlipayWechatAndroid();
                }
            }
            return _instance;
        }
    }

    GameObject TargetGameObject
    {
        get
        {
            if (!_targetGameObject)
            {
                _targetGameObject = GameObject.Find(_targetGameObjectName);
            }
            return _targetGameObject;
        }
    }

    public override void SetGameObject(string gameObjectName)
    {
        // Both providers broadcast to the same target object, so each one receives the name.
        _targetGameObjectName = gameObjectName;
        AlipayAndroid.Instance.SetGameObject(gameObjectName);
        WechatPayAndroid.Instance.SetGameObject(gameObjectName);
    }

    public override void SetCurrencyWhitelist(string whitelist)
    {
    }

    public override bool GetSubsRenewing(string productId)
    {
        return false;
    }

    public override bool CanCheckSubs()
    {
        return false;
    }

    public override void RestoreIAPCompletedTransactions()
    {
    }

    public override bool CanMakePurchases()
    {
        return true;
    }

    public override void StartHelper()
    {
        // Alipay is set up first, then WeChat; each provider runs its own setup.
        AlipayAndroid.Instance.StartHelper();
        WechatPayAndroid.Instance.StartHelper();
    }

    public override void Buy(string productId, string throughCargo)
    {
        D.error("have not implement");
    }

    public override void Buy(string productId, string serverId, string throughCargo)
    {
        // The manual blocker is hidden while the popup is open and shown again once any mode,
        // including None, is chosen.
        UI.UIManager.inst.HideManualBlocker();

        IapPaymentModePopup.Parameter param = new IapPaymentModePopup.Parameter();
        // The callback captures serverId and throughCargo and passes them unchanged to the chosen
        // provider's three-argument Buy.
        param.Callback = delegate(IapPaymentModePopup.PaymentMode paymentMode){
            UI.UIManager.inst.ShowManualBlocker();

            switch (paymentMode)
            {
                case IapPaymentModePopup.PaymentMode.Alipay:
                    AlipayAndroid.Instance.Buy(productId, serverId, throughCargo);
                    break;
                case IapPaymentModePopup.PaymentMode.Wechat:
                    WechatPayAndroid.Instance.Buy(productId, serverId, throughCargo);
                    break;
                case IapPaymentModePopup.PaymentMode.None:
                    TargetGameObject.BroadcastMessage(FUNC_NAME_PURCHASE_ERROR, string.Empty);
                    break;

            }
        };
        UI.UIManager.inst.OpenPopup("IAP/IAPPaymentModePopup", param);
    }

}
