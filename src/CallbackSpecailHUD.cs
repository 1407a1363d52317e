/*
 * Shows a special-offer shortcut with a countdown only while four things hold. There must be a
 * callback activity, the user type must be Significant, the offer package group's time window must
 * contain the server time, and a package in that group must have purchases left. UpdateUI runs
 * once in Start and again on every Oscillator second tick while the component is enabled.
 * IsExpired records the package's start and end times in fields, and the countdown reads endTime
 * from them, so the visibility check must run before the countdown is computed. A visual effect is
 * created under rootNode while the shortcut shows and destroyed when it hides.
 */
using UnityEngine;
using System.Collections.Generic;

public class CallbackSpecailHUD : MonoBehaviour
{
    /// <summary>
    /// Folder prefix joined with VFX_NAME to give the resource path of the effect prefab.
    /// </summary>
    private const string VFX_PATH = "Prefab/IAP/";
    private const string VFX_NAME = "iap_callback_preference";
    public GameObject rootNode;
    public UILabel remainTime;

    /// <summary>
    /// Live effect instance and the name it was loaded for; an empty name means no effect is
    /// loaded.
    /// </summary>
    GameObject m_VFX;
    string m_VfxName = string.Empty;


    /// <summary>
    /// Filled by IsExpired from the first matching package and read by UpdateUI for the countdown.
    /// </summary>
    long startTime = 0;
    long endTime = 0;

    void Start()
    {
        UpdateUI();
    }

    void OnEnable()
    {
        // Subscribes on enable and unsubscribes on disable, so ticks only arrive while the
        // component is active.
        Oscillator.Instance.secondEvent += OnSecondEvent;
    }

    void OnDisable()
    {
        // Unsubscribes only when Oscillator reports it is available.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecondEvent;
        }
    }

    void OnSecondEvent(int serverTimestamp)
    {
        UpdateUI();
    }

    private void UpdateUI()
    {
        if (ShouldShowEntrance())
        {
            rootNode.gameObject.SetActive(true);
            // Calling this every second is cheap because SetVFX reloads only when the name
            // changes.
            SetVFX(VFX_NAME);

            // endTime was refreshed by ShouldShowEntrance just above. With endTime 1000 and a
            // server time of 940, the gap passed to FormatTime is 60.
            long timeGap = endTime - NetServerTime.inst.ServerTimestamp;
            remainTime.text = Utils.FormatTime(timeGap, true, false, true);

        }
        else
        {
            rootNode.gameObject.SetActive(false);
            DeleteVFX();
        }
    }

    private bool ShouldShowEntrance()
    {
        bool showEntrance = false;
        // The && chain short-circuits, so IsExpired and HasSpecialPackageLeft, which dereference
        // Activity, only run after the null check passes.
        showEntrance = (GloryCallbackActivityPayload.Instance.Activity != null &&
                            GloryCallbackActivityPayload.Instance.Activity.UserType == GloryCallbackActivityPayload.CallbackUserType.Significant && 
                            !IsExpired() &&
                            HasSpecialPackageLeft());
        return showEntrance;
    }

    public void OnCallbackSpecialBtnClicked()
    {
        // Opens the store on the callback offer group only when the activity allows opening. If
        // that group has no config entry, the group id sent is "0".
        if (GloryCallbackActivityPayload.Instance.CanOpen(true))
        {
            string specailCallbackGroup = GloryCallbackActivityPayload.Instance.Activity.CallbackPackageGroupId;
            IAPPackageGroupInfo data = ConfigManager.inst.DB_IAPPackageGroup.Get(specailCallbackGroup);
            string tag = "0";
            if (data != null)
            {
                tag = data.internalId.ToString();
            }
            Utils.ShowIAPStore(new IAPStoreDialog.Parameter() { groupId = tag });
        }

        // The click is traced whether or not the store opened.
        OperationTrace.TraceClick(ClickArea.Roulette);
    }


    private bool HasSpecialPackageLeft()
    {
        bool hasSpecialPackageLeft = false;
        List<IAPStorePackage> list = IAPStorePackagePayload.Instance.GetAvailablePackages();

        for(int i = 0; i < list.Count; ++i)
        {
            // True if any available package in the callback group still has purchases left; the
            // loop keeps scanning after a match.
            if (list[i].group_id == GloryCallbackActivityPayload.Instance.Activity.CallbackPackageGroupId && list[i].LeftPurchaseCount > 0)
            {
                hasSpecialPackageLeft = true;
            }
        }

        return hasSpecialPackageLeft;
    }

    private bool IsExpired()
    {
        bool isExpired = false;
        IAPPackageGroupInfo groupInfo = null;
        IAPStorePackage package = null;

        List<IAPStorePackage> list = IAPStorePackagePayload.Instance.GetAvailablePackages();
        // Only the first package in the callback group decides expiry.
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].group_id == GloryCallbackActivityPayload.Instance.Activity.CallbackPackageGroupId)
            {
                groupInfo = list[i].group;
                package = list[i];
                break;
            }
        }

        if (package != null)
        {
            startTime = package.startTime;
            endTime = package.endTime;

            // The window includes both ends: server times equal to startTime or endTime count as
            // active.
            if (NetServerTime.inst.ServerTimestamp >= startTime
                && NetServerTime.inst.ServerTimestamp <= endTime)
            {
                isExpired = false;
            }
            else
            {
                isExpired = true;
            }
        }
        else
        {
            // No package in the group counts as expired, and startTime and endTime keep their
            // previous values.
            isExpired = true;
        }
        return isExpired;
    }

    //==VFX==
    void SetVFX(string vfxName)
    {
        // The name is recorded even if loading fails, so a failed load is not retried until
        // DeleteVFX clears the name.
        if (m_VfxName != vfxName)
        {
            DeleteVFX();
            m_VfxName = vfxName;
            string vfxResName = VFX_PATH + vfxName;
            m_VFX = AssetManager.Instance.HandyLoad(vfxResName, typeof(GameObject)) as GameObject;
            if (m_VFX)
            {
                // HandyLoad's result is used only as a template; the copy is what gets parented
                // under rootNode with zero position and unit scale.
                m_VFX = Object.Instantiate(m_VFX) as GameObject;
                m_VFX.transform.parent = rootNode.transform;
                m_VFX.transform.localPosition = Vector3.zero;
                m_VFX.transform.localScale = Vector3.one;
            }
        }
    }

    void DeleteVFX()
    {
        // Clearing the name makes the next SetVFX call load the effect again.
        m_VfxName = string.Empty;
        if (m_VFX != null)
        {
            Destroy(m_VFX);
            m_VFX = null;
        }
    }
}
