/*
 * Shows the player's bought time-limited artifacts as a scrollable list of pooled item renderers,
 * with a left-hand detail panel for the one currently picked. OnShow wires the pool, subscribes to
 * the per-second tick and to city, hero and user data updates, then builds the gold label, the
 * left panel, the list and the special-sale view. OnHide undoes each of these. Picking an item
 * flows from the renderer's onArtifactPressed callback into _pickedArtifactPurchasedIndex, which
 * the left panel, the equip, remove and replace buttons and the per-second countdown all read.
 * Data updates and expiry during the tick rebuild the list from PlayerData.
 */
using System.Collections.Generic;
using DB;
using I2.Loc;
using UI;
using UnityEngine;

public class ArtifactBuyInventoryDlg : Dialog
{
    public UILabel currency;
    public UILabel leftArtifactName;
    public UILabel leftArtifactEffectText;
    public UILabel leftArtifactEndTimeText;
    public UILabel leftArtifactCooldownTimeText;
    public UILabel leftArtifactTimesLimitedText;
    public UITexture leftArtifactTexture;
    public UITexture leftArtifactFrame;
    public EquipmentBenefits artifactBenefitContent;
    public GameObject noArtifactSelectedNode;
    public GameObject artifactSelectedNode;
    public GameObject leftArtifactEquipStatusNode;
    public UIScrollView leftArtifactDetailScrollView;
    public UITable leftArtifactDetailTable;
    public UIButton leftArtifactRemoveButton;
    public UIButton leftArtifactEquipButton;
    public UIButton leftArtifactReplaceButton;
    public ArtifactSpecialSaleView specialSaleView;
    public UIScrollView scrollView;
    public UITable table;
    public GameObject itemPrefab;
    public GameObject itemRoot;

    /// <summary>
    /// Holds the live renderers keyed by purchased index. ClearData empties it, and UpdateUI
    /// refills it with one entry per unexpired purchase.
    /// </summary>
    private Dictionary<long, ArtifactBuyInventoryItemRenderer> _itemDict = new Dictionary<long, ArtifactBuyInventoryItemRenderer>();
    private GameObjectPool _itemPool = new GameObjectPool();

    /// <summary>
    /// -1 means nothing is picked. UpdateLeftUI then falls back to the hero's equipped limited
    /// artifact, and the per-second tick resets the value to -1 when the picked purchase expires or
    /// disappears.
    /// </summary>
    private long _pickedArtifactPurchasedIndex = -1L;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        // The pool must be initialised before UpdateUI, because CreateItemRenderer draws list
        // items from it.
        _itemPool.Initialize(itemPrefab, itemRoot);

        // Handlers are added here and removed in OnHide. The pairing keeps a hidden dialog from
        // reacting to ticks or data updates.
        AddEventHandler();
        UpdateTips();
        UpdateLeftUI();
        UpdateUI(true);
        UpdateSpecialSaleUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        RemoveEventHandler();
        ClearData();
        specialSaleView.ClearData();
    }

    public void OnBuyGoldBtnPressed()
    {
        OperationTrace.TraceClickGetMoreButton(name);
        Utils.ShowIAPStore(null);
    }

    public void OnArtifactRemoveBtnPressed()
    {
        // The artifact's config id is resolved first, and the request goes out only when both the
        // purchase data and its config entry exist. Otherwise the press does nothing.
        var data = PlayerData.inst.playerCityData.GetArtifactLimitedDataByPurchasedId(_pickedArtifactPurchasedIndex);
        if (data != null)
        {
            var artifactInfo = ConfigManager.inst.DB_Artifact.Get(data.ArtifactId);
            if (artifactInfo != null)
            {
                ArtifactSalePayload.Instance.RemoveLimitedArtifact(_pickedArtifactPurchasedIndex, artifactInfo.internalId, null);
            }
        }
    }

    public void OnArtifactEquipBtnPressed()
    {
        var data = PlayerData.inst.playerCityData.GetArtifactLimitedDataByPurchasedId(_pickedArtifactPurchasedIndex);
        if (data != null)
        {
            var artifactInfo = ConfigManager.inst.DB_Artifact.Get(data.ArtifactId);
            if (artifactInfo != null)
            {
                ArtifactSalePayload.Instance.EquipLimitedArtifact(_pickedArtifactPurchasedIndex, artifactInfo.internalId, null);
            }
        }
    }

    public void OnArtifactReplaceBtnPressed()
    {
        // Sends one replace request for each value in the hero's ArtifactsLimited, each swapping
        // that equipped purchase for the picked one. An entry is skipped when either purchase's
        // data or config is missing.
        var hero = DBManager.inst.DB_hero.Get(PlayerData.inst.uid);
        if (hero != null)
        {
            foreach (var item in hero.ArtifactsLimited.Values)
            {
                var dataCurrent = PlayerData.inst.playerCityData.GetArtifactLimitedDataByPurchasedId(item);
                var dataNew = PlayerData.inst.playerCityData.GetArtifactLimitedDataByPurchasedId(_pickedArtifactPurchasedIndex);
                if (dataCurrent != null && dataNew != null)
                {
                    var artifactInfoCurrent = ConfigManager.inst.DB_Artifact.Get(dataCurrent.ArtifactId);
                    var artifactInfoNew = ConfigManager.inst.DB_Artifact.Get(dataNew.ArtifactId);
                    if (artifactInfoCurrent != null && artifactInfoNew != null)
                    {
                        ArtifactSalePayload.Instance.ReplaceLimitedArtifact(item, artifactInfoCurrent.internalId, _pickedArtifactPurchasedIndex, artifactInfoNew.internalId, null);
                    }
                }
            }
        }
    }

    public void OnArtifactStoreBtnPressed()
    {
        ArtifactSalePayload.Instance.ShowArtifactSaleStore();
    }

    private void UpdateTips()
    {
        currency.text = Utils.FormatThousands(PlayerData.inst.userData.currency.gold.ToString());
    }

    /// <summary>
    /// When forceHideLeftContent is true, the empty-state node is shown even if an index is picked,
    /// for example when the picked purchase has just expired. Every button and the equip marker
    /// start hidden, and the hero checks at the end choose which one to show.
    /// </summary>
    private void UpdateLeftUI(bool forceHideLeftContent = false)
    {
        // With nothing picked, the panel defaults to the hero's equipped limited artifact, if
        // there is hero data.
        if (_pickedArtifactPurchasedIndex == -1L)
        {
            if (PlayerData.inst.heroData != null)
            {
                _pickedArtifactPurchasedIndex = PlayerData.inst.heroData.GetEquippedArtifactLimitedBuyIndex();
            }
        }
        NGUITools.SetActive(noArtifactSelectedNode, _pickedArtifactPurchasedIndex <= -1L || forceHideLeftContent);
        NGUITools.SetActive(artifactSelectedNode, _pickedArtifactPurchasedIndex > -1L && !forceHideLeftContent);
        NGUITools.SetActive(leftArtifactEquipStatusNode, false);
        NGUITools.SetActive(leftArtifactRemoveButton.gameObject, false);
        NGUITools.SetActive(leftArtifactEquipButton.gameObject, false);
        NGUITools.SetActive(leftArtifactReplaceButton.gameObject, false);
        var artifactLimitedDataDict = PlayerData.inst.playerCityData.ArtifactsLimited;
        if (artifactLimitedDataDict != null)
        {
            if (artifactLimitedDataDict.ContainsKey(_pickedArtifactPurchasedIndex))
            {
                var artifactLimitedData = artifactLimitedDataDict[_pickedArtifactPurchasedIndex];
                if (artifactLimitedData != null)
                {
                    var artifactInfo = ConfigManager.inst.DB_Artifact.Get(artifactLimitedData.ArtifactId);
                    if (artifactInfo != null)
                    {
                        leftArtifactName.text = artifactInfo.Name;
                        // Artifacts with this effect have a limited number of uses. The remaining
                        // count is the config limit minus ReleaseCount. For a limit of 3 with 1
                        // used, the text reads "2/3". With 3 used it reads "0/3", wrapped in NGUI
                        // red colour markup because leftCount <= 0.
                        if (artifactInfo.activeEffect == "magic_source_stone")
                        {
                            leftArtifactEffectText.text = artifactInfo.GetSpecialDescription(artifactInfo.deleteTypeParam, artifactInfo.activeEffectValue);
                            var leftCount = (long)artifactInfo.activeEffectValue2 - artifactLimitedData.ReleaseCount;
                            var param = new Dictionary<string, string>();
                            param.Add("0", string.Format(leftCount <= 0 ? "[ff0000]{0}/{1}[-]" : "{0}/{1}", leftCount, (int)artifactInfo.activeEffectValue2));
                            leftArtifactTimesLimitedText.text = ScriptLocalization.GetWithPara("artifact_temp_peace_shields_remaining", param);
                        }
                        else
                        {
                            leftArtifactEffectText.text = artifactInfo.Description;
                        }
                        artifactBenefitContent.Init(artifactInfo.benefits);

                        // A texture is rebuilt only when the current one's name differs from the
                        // wanted icon. This keeps the frequent refreshes from reloading the same
                        // image.
                        if (leftArtifactFrame.mainTexture == null || leftArtifactFrame.mainTexture.name != artifactInfo.TimeLimitedArtifactFrameIcon)
                        {
                            BuilderFactory.Instance.HandyBuild(leftArtifactFrame, artifactInfo.TimeLimitedArtifactFramePath, null);
                        }
                        if (leftArtifactTexture.mainTexture == null || leftArtifactTexture.mainTexture.name != artifactInfo.icon)
                        {
                            BuilderFactory.Instance.HandyBuild(leftArtifactTexture, artifactInfo.ImagePath, null);
                        }
                        NGUITools.SetActive(leftArtifactEffectText.transform.parent.gameObject, !string.IsNullOrEmpty(artifactInfo.Description));
                    }
                    // Both countdowns are remaining seconds: the stored timestamp minus the server
                    // time. OnSecondEvent rewrites these same two labels every tick.
                    leftArtifactEndTimeText.text = Utils.FormatTime(artifactLimitedData.EndTime - NetServerTime.inst.ServerTimestamp, true, false, true);
                    leftArtifactCooldownTimeText.text = Utils.XLAT("id_cooldown") + Utils.FormatTime(artifactLimitedData.CDTime - NetServerTime.inst.ServerTimestamp, true, false, true);
                    NGUITools.SetActive(leftArtifactCooldownTimeText.gameObject, artifactLimitedData.CDTime > 0);
                    NGUITools.SetActive(leftArtifactTimesLimitedText.gameObject, artifactLimitedData.IsTimesLimited);
                }
            }
        }

        // The table is repositioned a moment later so it can lay out the content set above. The
        // "this == null" check uses Unity's destroyed-object comparison, so the callback returns
        // if the dialog was destroyed in the meantime.
        Utils.ExecuteInSecs(0.01f, () =>
        {
            if (this == null)
            {
                return;
            }
            leftArtifactDetailTable.repositionNow = true;
            leftArtifactDetailTable.Reposition();
            leftArtifactDetailScrollView.ResetPosition();
        });

        var heroData = DBManager.inst.DB_hero.Get(PlayerData.inst.uid);
        if (heroData == null)
        {
            return;
        }

        if (heroData.IsArtifactLimitedEquiped(_pickedArtifactPurchasedIndex))
        {
            NGUITools.SetActive(leftArtifactEquipStatusNode, true);
        }

        // If the hero check for -1 is false, only Equip is offered. Otherwise Remove is offered
        // when the picked purchase is equipped, and Replace when it is not.
        if (!heroData.IsArtifactLimitedEquiped(-1L))
        {
            NGUITools.SetActive(leftArtifactEquipButton.gameObject, true);
        }
        else
        {
            if (heroData.IsArtifactLimitedEquiped(_pickedArtifactPurchasedIndex))
            {
                NGUITools.SetActive(leftArtifactRemoveButton.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(leftArtifactReplaceButton.gameObject, true);
            }
        }
    }

    private void UpdateSpecialSaleUI()
    {
        specialSaleView.UpdateUI();
    }

    private void UpdateUI(bool forceRefreshScrollView = false)
    {
        // Rebuilds the list from scratch each time. Purchases whose EndTime is already past the
        // server time get no renderer.
        ClearData();

        var artifactLimitedDataDict = PlayerData.inst.playerCityData.ArtifactsLimited;
        if (artifactLimitedDataDict != null)
        {
            foreach (var purchasedIndex in artifactLimitedDataDict.Keys)
            {
                if (artifactLimitedDataDict[purchasedIndex].EndTime >= NetServerTime.inst.ServerTimestamp)
                {
                    var itemRenderer = CreateItemRenderer(purchasedIndex, artifactLimitedDataDict[purchasedIndex]);
                    _itemDict.Add(purchasedIndex, itemRenderer);
                }
            }
        }

        Reposition(forceRefreshScrollView);
    }

    /// <summary>
    /// Clears the highlight on every other renderer. The pressed renderer has already turned its
    /// own highlight on before invoking this callback.
    /// </summary>
    private void OnPurchasedArtifactPressed(long purchasedIndex)
    {
        foreach (var index in _itemDict.Keys)
        {
            if (purchasedIndex != index)
            {
                if (_itemDict[index] != null)
                {
                    _itemDict[index].RefreshUI(false, -1);
                }
            }
        }

        _pickedArtifactPurchasedIndex = purchasedIndex;
        UpdateLeftUI();
    }

    /// <summary>
    /// The handler is detached before each object goes back to the pool. A reused object would
    /// otherwise fire OnPurchasedArtifactPressed once more for every earlier subscription.
    /// </summary>
    private void ClearData()
    {
        foreach (var kvp in _itemDict)
        {
            kvp.Value.onArtifactPressed -= OnPurchasedArtifactPressed;
            var go = kvp.Value.gameObject;
            go.SetActive(false);
            _itemPool.Release(go);
        }
        _itemDict.Clear();
        _itemPool.Clear();
    }

    private void Reposition(bool forceRefreshScrollView = false)
    {
        table.repositionNow = true;
        table.Reposition();
        if (forceRefreshScrollView)
        {
            scrollView.ResetPosition();
        }
        // Turning the scroll view object off and on again reruns Unity's disable and enable logic
        // on its components after the table moved.
        scrollView.gameObject.SetActive(false);
        scrollView.gameObject.SetActive(true);
    }

    private ArtifactBuyInventoryItemRenderer CreateItemRenderer(long purchasedIndex, ArtifactLimitedData artifactLimitedData)
    {
        var go = _itemPool.AddChild(table.gameObject);
        go.SetActive(true);
        var itemRenderer = go.GetComponent<ArtifactBuyInventoryItemRenderer>();
        // The picked index is passed in so that a freshly built renderer can highlight itself when
        // it matches.
        itemRenderer.SetData(purchasedIndex, artifactLimitedData, _pickedArtifactPurchasedIndex);
        itemRenderer.onArtifactPressed += OnPurchasedArtifactPressed;
        return itemRenderer;
    }

    /// <summary>
    /// Runs once per second. It updates the left countdowns, or hides the left content when the
    /// picked purchase is absent from the city data, which includes the case where nothing is
    /// picked. It then clears a picked index that expired, and rebuilds the list at the first
    /// expired renderer.
    /// </summary>
    private void OnSecondEvent(int time)
    {
        var artifactLimitedDataDict = PlayerData.inst.playerCityData.ArtifactsLimited;
        if (artifactLimitedDataDict != null && artifactLimitedDataDict.ContainsKey(_pickedArtifactPurchasedIndex))
        {
            var artifactLimitedData = artifactLimitedDataDict[_pickedArtifactPurchasedIndex];
            if (artifactLimitedData != null)
            {
                leftArtifactEndTimeText.text = Utils.FormatTime(artifactLimitedData.EndTime - NetServerTime.inst.ServerTimestamp, true, false, true);
                leftArtifactCooldownTimeText.text = Utils.XLAT("id_cooldown") + Utils.FormatTime(artifactLimitedData.CDTime - NetServerTime.inst.ServerTimestamp, true, false, true);
            }
        }
        else
        {
            UpdateLeftUI(true);
        }

        var artifactLimitedData2 = PlayerData.inst.playerCityData.GetArtifactLimitedDataByPurchasedId(_pickedArtifactPurchasedIndex);
        if (artifactLimitedData2 == null || artifactLimitedData2.EndTime < NetServerTime.inst.ServerTimestamp)
        {
            _pickedArtifactPurchasedIndex = -1;
        }
        if (_itemDict != null)
        {
            foreach (var itemRenderer in _itemDict.Values)
            {
                if (itemRenderer.CurrentArtifactLimitedData != null && itemRenderer.CurrentArtifactLimitedData.EndTime < NetServerTime.inst.ServerTimestamp)
                {
                    if (itemRenderer.CurrentArtifactLimitedData.PurchasedIndex == _pickedArtifactPurchasedIndex)
                    {
                        //刚刚好在选中的时候，到期
                        _pickedArtifactPurchasedIndex = -1;
                        UpdateLeftUI(true);
                    }
                    else
                    {
                        UpdateLeftUI();
                    }
                    // UpdateUI clears _itemDict, so the loop must stop right after it. Continuing
                    // to enumerate the modified dictionary would throw.
                    UpdateUI();
                    break;
                }
            }
        }
    }

    private void OnCityDataUpdated(long cityId)
    {
        if (cityId == PlayerData.inst.cityId)
        {
            UpdateLeftUI();
            UpdateUI();
        }
    }

    private void OnHeroDataUpdated(long uid)
    {
        if (uid == PlayerData.inst.uid)
        {
            UpdateLeftUI();
            // Equip state lives on the hero, so each renderer reloads its data and its highlight
            // from the current pick.
            RefreshArtifactStatus();
        }
    }

    private void OnUserDataUpdated(long uid)
    {
        if (uid == PlayerData.inst.uid)
        {
            UpdateTips();
        }
    }

    private void RefreshArtifactStatus()
    {
        foreach (var index in _itemDict.Keys)
        {
            if (_itemDict[index] != null)
            {
                _itemDict[index].RefreshUI(true, _pickedArtifactPurchasedIndex);
            }
        }
    }

    private void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += OnSecondEvent;
        DBManager.inst.DB_City.onDataUpdate += OnCityDataUpdated;
        DBManager.inst.DB_hero.onDataUpdated += OnHeroDataUpdated;
        DBManager.inst.DB_User.onDataUpdate += OnUserDataUpdated;
    }

    private void RemoveEventHandler()
    {
        Oscillator.Instance.secondEvent -= OnSecondEvent;
        DBManager.inst.DB_City.onDataUpdate -= OnCityDataUpdated;
        DBManager.inst.DB_hero.onDataUpdated -= OnHeroDataUpdated;
        DBManager.inst.DB_User.onDataUpdate -= OnUserDataUpdated;
    }
}
