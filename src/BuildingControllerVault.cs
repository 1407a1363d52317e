/*
 * Keeps the vault building's door animation and its coin and door effects in step with the
 * treasury record in the local database. InitBuilding loads the treasury prefab asynchronously
 * under vaultRootNode. UpdateVaultStatus then requests fresh vault data once and sets the door
 * open or closed when the reply arrives. Each second, OnSecondHandler brings the door back in line
 * with the record. Selecting the building or clicking the coin opens the vault panel, and the
 * panel's close callback settles the door and effects again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DB;

public class BuildingControllerVault : BuildingControllerNew
{
    public Transform vaultRootNode;
    const string prefabPath = "Prefab/City/treasury";
    /// <summary>
    /// Instance made from the loaded prefab. It is null until the load finishes and again after
    /// ClearData, so every user checks it before touching its animator or effects.
    /// </summary>
    Treasury treasury;
    /// <summary>
    /// Set once the vault data request is sent, so UpdateVaultStatus does not send it again; only
    /// ClearData resets it.
    /// </summary>
    bool requestVaultDataFlag = false;
    /// <summary>
    /// True from ShowVaultContent until the panel's close callback runs, which keeps
    /// OnSecondHandler from playing the close animation over a door opened for the panel.
    /// </summary>
    bool isVaultPanelOpened = false;
    /// <summary>
    /// Set when the component is disabled or disposed so a late data reply does not animate a
    /// hidden building; cleared again when the prefab load completes.
    /// </summary>
    bool isVaultBuildingHide = false;
    void OnEnable()
    {
        // Removing before adding leaves exactly one subscription, even though InitBuilding
        // subscribes as well.
        Oscillator.Instance.secondEvent -= OnSecondHandler;
        Oscillator.Instance.secondEvent += OnSecondHandler;
    }

    void OnDisable()
    {
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecondHandler;
        }
        isVaultBuildingHide = true;
    }

    public override void InitBuilding()
    {
        base.InitBuilding();
        onBuildingSelected += OnBuildingSelected;
        Oscillator.Instance.secondEvent -= OnSecondHandler;
        Oscillator.Instance.secondEvent += OnSecondHandler;
        AssetManager.Instance.LoadAsync(prefabPath, (obj, ret) =>
        {
            // The load can fail; then no treasury exists and every later handler returns early on
            // the null check.
            if (obj == null) return;
            var go = Utils.DuplicateGOB(obj as GameObject, vaultRootNode);
            treasury = go.GetComponent<Treasury>();
            treasury.onCoinClicked += ShowVaultContent;
            isVaultBuildingHide = false;
            UpdateVaultStatus();
            // The instance has been created from the asset by now, so the prefab asset is released
            // at once.
            AssetManager.Instance.UnLoadAsset(prefabPath);
        }, null);
    }

    public override void Dispose()
    {
        base.Dispose();
        onBuildingSelected -= OnBuildingSelected;
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecondHandler;
        }
        ClearData();
        isVaultBuildingHide = true;
    }

    void ClearData()
    {
        if (treasury != null)
            GameObject.Destroy(treasury.gameObject);
        treasury = null;
        requestVaultDataFlag = false;
        isVaultPanelOpened = false;        
    }

    /// <summary>
    /// A SlotId of 0 means the vault is idle, and the door closes unless the panel is open. Any
    /// other SlotId keeps the door open, and once server time reaches EndTime the coin effect is
    /// turned on. Play runs only when the animator is not already in that state, so the clip is not
    /// restarted every tick.
    /// </summary>
    void OnSecondHandler(int time)
    {
        var vaultInfo = DBManager.inst.DB_Treasury.GetTreasuryData();
        if (vaultInfo == null || treasury == null) return;
        var animatorState = treasury.doorAnimator.GetCurrentAnimatorStateInfo(0);
        if (vaultInfo.SlotId == 0)//close
        {
            if (!animatorState.IsName("treasury_door_close") && !isVaultPanelOpened)
                treasury.doorAnimator.Play("treasury_door_close", 0, 0);
        }
        else
        {
            if (!animatorState.IsName("treasury_door_open"))
                treasury.doorAnimator.Play("treasury_door_open", 0, 0);
            if (NetServerTime.inst.ServerTimestamp >= vaultInfo.EndTime)
            {
                NGUITools.SetActive(treasury.coinEffect, true);
            }
        }
    }

    /// <summary>
    /// Hides both effects, then asks for vault data. The reply plays the door animation that
    /// matches SlotId and shows the door effect after 0.35 s for a used slot, or the coin effect at
    /// once for an idle vault. Any exception thrown inside the reply is caught and ignored.
    /// </summary>
    void UpdateVaultStatus()
    {
        if (!requestVaultDataFlag)
        {            
            if (treasury != null)
            {
                NGUITools.SetActive(treasury.coinEffect, false);
                NGUITools.SetActive(treasury.doorEffect, false);
            }
            VaultFunHelper.Instance.RequestVaultData((result, data) =>
            {
                try
                {
                    if (result && !isVaultBuildingHide)
                    {
                        var vaultInfo = DBManager.inst.DB_Treasury.GetTreasuryData();
                        // The reply can arrive after the treasury was destroyed or deactivated, so
                        // each reference is checked again here.
                        if (vaultInfo != null && treasury != null && treasury.gameObject.activeInHierarchy && treasury.doorAnimator != null)                          
                        {                      
                            if (vaultInfo.SlotId != 0)
                            {
                                treasury.doorAnimator.Play("treasury_door_open", 0, 0);
                                StartCoroutine(ShowVaultEffect(treasury != null?treasury.doorEffect:null, true, 0.35f));
                            }
                            else
                            {
                                treasury.doorAnimator.Play("treasury_door_close", 0, 0);
                                StartCoroutine(ShowVaultEffect(treasury != null?treasury.coinEffect:null, true, 0f));
                            }
                        }
                    }
                }
                catch
                {
                }
            });
            // The flag is set when the request goes out, whatever the reply, so later calls skip
            // the request until ClearData resets it.
            requestVaultDataFlag = true;            
        }
    }        

    void OnBuildingSelected()
    {
        ShowVaultContent();
    }
        
    /// <summary>
    /// Marks the panel open. For an idle vault (SlotId 0) it opens the door with sound and a
    /// delayed door effect; otherwise it plays the in-use sound. It then shows the panel, and the
    /// close callback works from the record read here rather than reading it again.
    /// </summary>
    void ShowVaultContent()
    {
        isVaultPanelOpened = true;
        var vaultInfo = DBManager.inst.DB_Treasury.GetTreasuryData();
        if (vaultInfo != null)
        {
            if (vaultInfo.SlotId == 0 && treasury != null && treasury.doorAnimator != null)
            {                
                treasury.doorAnimator.Play("treasury_door_open", 0, 0);                
                AudioManager.Instance.StopAndPlaySound("sfx_city_vault_open");
                StartCoroutine(ShowVaultEffect(treasury.doorEffect, true, 0.35f));
            }
            else
            {
                AudioManager.Instance.StopAndPlaySound("sfx_city_vault_in_use");
            }
        }
        VaultFunHelper.Instance.ShowVault( () =>
        {
            if (vaultInfo != null && treasury != null && treasury.doorAnimator != null)
            {
                // The state is read before any Play call, so its length belongs to the clip
                // running when the panel closed. The effect switch waits that length minus 0.05 s;
                // for example, a 1.0 s clip gives 0.95 s.
                var animatorState = treasury.doorAnimator.GetCurrentAnimatorStateInfo(0);
                if (vaultInfo.SlotId == 0)//close
                {
                    if (!animatorState.IsName("treasury_door_close"))
                    {
                        treasury.doorAnimator.Play("treasury_door_close", 0, 0);
                        AudioManager.Instance.StopAndPlaySound("sfx_city_vault_close");
                    }

                    StartCoroutine(ShowVaultEffect(treasury.coinEffect, true));
                    StartCoroutine(ShowVaultEffect(treasury.doorEffect, false, animatorState.length - 0.05f));
                }
                else
                {
                    if (!animatorState.IsName("treasury_door_open"))
                    {
                        treasury.doorAnimator.Play("treasury_door_open", 0, 0);
                        AudioManager.Instance.StopAndPlaySound("sfx_city_vault_open");
                    }

                    StartCoroutine(ShowVaultEffect(treasury.doorEffect, true, animatorState.length - 0.05f));
                    StartCoroutine(ShowVaultEffect(treasury.coinEffect, false));                    
                }
            }
            isVaultPanelOpened = false;            
        });
    }

    /// <summary>
    /// Waits delay seconds, then sets obj active or inactive; a null object, or one destroyed
    /// during the wait, is skipped.
    /// </summary>
    private IEnumerator ShowVaultEffect(GameObject obj, bool show, float delay = 0f)
    {
        yield return new WaitForSeconds(delay);
        if (obj != null)
            NGUITools.SetActive(obj, show);
    }
}
