/*
 * HUD button for the rebate event, refreshed every second from the payload singleton. Only inside
 * the event window does it show its root node with a looping effect. It also shows a badge with
 * the number of collectable tiers and the remaining time. Pressing it opens the rebate dialog.
 */
using UnityEngine;
using UI;

public class RebateHUD : MonoBehaviour
{
    public GameObject rootNode;
    public GameObject tipInfoNode;
    public UILabel tipInfoCount;
    public UILabel timeText;

    /// <summary>
    /// OnEnable runs before Start on first activation. This flag makes the refresh in OnEnable wait
    /// until Start has done the first one.
    /// </summary>
    private bool start = false;
    private GameObject vfxObj;
    private string vfxName = string.Empty;

    private const string vfxPath = "Prefab/VFX/";
    private const string vfxUsedName = "fx_store_fanli";

    private void Start()
    {
        start = true;
        UpdateUI();
    }

    void OnEnable()
    {
        if (start)
        {
            UpdateUI();
        }

        // Removing the handler first keeps repeated enables from subscribing twice.
        Oscillator.Instance.secondEvent -= OnSecondEvent;
        Oscillator.Instance.secondEvent += OnSecondEvent;
    }

    void OnDisable()
    {
        if (GameEngine.IsAvailable && GameEngine.IsReady() && !GameEngine.IsShuttingDown)
        {
            Oscillator.Instance.secondEvent -= OnSecondEvent;
        }
    }

    private void OnSecondEvent(int time)
    {
        UpdateUI();
    }

    private void UpdateUI()
    {
        if (RebateByRechargePayload.Instance.CanShowRebateHUD)
        {
            NGUITools.SetActive(rootNode, true);
            SetVFX();
        }
        else
        {
            // Deactivates only when the node is currently active in the hierarchy.
            if (rootNode.activeInHierarchy)
            {
                NGUITools.SetActive(rootNode, false);
            }
            DeleteVFX();
        }

        if (RebateByRechargePayload.Instance.CanCollectTotalCount > 0)
        {
            NGUITools.SetActive(tipInfoNode, true);
            tipInfoCount.text = RebateByRechargePayload.Instance.CanCollectTotalCount.ToString();
        }
        else
        {
            NGUITools.SetActive(tipInfoNode, false);
            tipInfoCount.text = string.Empty;
        }

        timeText.text = Utils.FormatTime(RebateByRechargePayload.Instance.EndTime - NetServerTime.inst.ServerTimestamp, true, false, true);
    }

    public void OnRebateBtnPressed()
    {
        OperationTrace.TraceClick(ClickArea.Rebate);
        UIManager.inst.OpenDlg("Rebate/RebateByRechargeDlg");
    }

    private void SetVFX()
    {
        // vfxName marks the effect as loaded. SetVFX runs every tick while visible, so the asset
        // is loaded and instantiated once until DeleteVFX clears the name.
        if (vfxName != vfxUsedName)
        {
            DeleteVFX();

            vfxName = vfxUsedName;
            // If loading fails, vfxName stays set and no retry happens until DeleteVFX runs. A
            // loaded prefab is instantiated under rootNode at the origin with unit scale.
            vfxObj = AssetManager.Instance.HandyLoad(vfxPath + vfxName, typeof(GameObject)) as GameObject;
            if (vfxObj != null)
            {
                vfxObj = GameObject.Instantiate(vfxObj) as GameObject;
                vfxObj.transform.parent = rootNode.transform;
                vfxObj.transform.localPosition = Vector3.zero;
                vfxObj.transform.localScale = Vector3.one;
            }
        }
    }

    private void DeleteVFX()
    {
        // Clearing the name lets the next SetVFX load the effect again.
        vfxName = string.Empty;
        if (vfxObj != null)
        {
            GameObject.Destroy(vfxObj);
            vfxObj = null;
        }
    }
}
