/*
 * Popup that lists a tower floor's shop benefits and lets the player buy at most one per floor
 * with magic. OnOpen picks the floor, loads its shop entries, puts march-capacity entries first,
 * and builds one renderer per entry, working out each one's bought state from the user's bought
 * shop ids. A click passes the magic and one-per-floor checks, then opens a confirm popup whose
 * callback sends the buy request. On success, the cached user data and magic label are refreshed
 * and every item is locked. Closing destroys the renderers.
 */
using System.Collections.Generic;
using UI;
using I2.Loc;
using System;
using UnityEngine;

public class MerlinTowerBuffStorePopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        // The current level
        public int layer;
    }

    private const string BUY_BENEFITS = "tower_buy_benefits_title";
    private const string BUY_BENEFITS_DES = "tower_buy_benefits_description";
    private const string BUY_BENEFITS_AFTER_DES = "tower_buy_benefits_after_description";
    private const string OWN_COLON = "id_own_colon";
    private const string NOT_ENOUGH_MANA = "toast_tower_not_enough_mana";
    private const string GUARDIAN_BENEFIT = "tower_floor_guardian_benefit_name";
    private const string ONLY_ONE_BUY = "toast_tower_one_benefit_per_floor";
    private const string TROOP_FULL_NOW = "toast_tower_troops_uninjured_no_buy";

    public UILabel title;
    public UILabel layerTitle;
    public UILabel buyBenefitDes;
    public UILabel buyBenefitAfterDes;
    public UILabel owened;
    public UILabel magicValue;
    public GameObject benefitSlot;
    public UIGrid grid;

    /// <summary>
    /// layer is the floor whose benefits are shown and may be initLayer - 1; initLayer is the floor
    /// passed in.
    /// </summary>
    private int layer;
    private int initLayer;
    /// <summary>
    /// The mana balance compared with prices; after a purchase it is replaced from the server
    /// response.
    /// </summary>
    private long magicCount;
    /// <summary>
    /// Once true, every item is locked, and further clicks only show the ONLY_ONE_BUY toast.
    /// </summary>
    private bool hasBoughtInCurrentLayer = false;
    /// <summary>
    /// The render whose purchase was last confirmed; OnBuyCompleteCallback marks it bought.
    /// </summary>
    private MerlinTowerBenefitItemRender currentBoughtItem;
    private List<MagicTowerShopInfo> tempBenefits;
    private List<MagicTowerShopInfo> benefits = new List<MagicTowerShopInfo>();
    private List<MagicTowerShopInfo> marchCapacityBenefits = new List<MagicTowerShopInfo>();
    private List<MagicTowerShopInfo> nonMarchCapacityBenefits = new List<MagicTowerShopInfo>();
    private List<MerlinTowerBenefitItemRender> renderList = new List<MerlinTowerBenefitItemRender>();

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        var param = orgParam as Parameter;
        // A parameter of another type leaves the popup empty.
        if(param == null)
        {
            return;
        }

        initLayer = param.layer;
        layer = initLayer;

        // The requested floor's entries are loaded first and replaced if either check below
        // applies.
        tempBenefits = ConfigManager.inst.DB_MagicTowerShop.GetWithLayer(initLayer);

        // show last level benefits when reach the top level or attack fail
        if (IsTopLayer())
        {
            UnityEngine.Debug.Log("max level reach");
            layer = initLayer - 1;
            tempBenefits = ConfigManager.inst.DB_MagicTowerShop.GetWithLayer(layer);
        }

        // Both checks compute initLayer - 1 from initLayer, so if both hold, the result is still
        // one floor down: initLayer 5 with a monster present shows floor 4.
        if (ShouldShowPreviousLayerBuff())
        {
            UnityEngine.Debug.Log("not attack the monster or attack fail, show last level buffs");
            layer = initLayer - 1;
            tempBenefits = ConfigManager.inst.DB_MagicTowerShop.GetWithLayer(layer);
        }
        
        // Sorting must come first, because UpdateUI builds renderers in the order of benefits.
        SortBenefits();
        UpdateUI();
        
    }

    private void UpdateUI()
    {
        UpdateStaticLables();
        UpdateInitMagicValue();
        UpdateBenefits();
        // Runs after UpdateBenefits, which fills renderList and hasBoughtInCurrentLayer.
        DisableAllBuffItems();
    }

    private bool IsTopLayer()
    {
        bool isTopLayer = false;

        // The top floor is recognised by a TowerMonsterId of 0; missing main info counts as not
        // top.
        isTopLayer = MerlinTowerPayload.Instance.UserData.CurrentTowerMainInfo != null
            && MerlinTowerPayload.Instance.UserData.CurrentTowerMainInfo.TowerMonsterId == 0;

        return isTopLayer;
    }

    private bool ShouldShowPreviousLayerBuff()
    {
        bool shouldShowPreviousBuffs = false;

        // A monster present on a floor above 1 also switches to the previous floor; floor 1 has
        // none below it.
        shouldShowPreviousBuffs = MerlinTowerPayload.Instance.UserData.HasMonster
            && (initLayer) > 1;

        return shouldShowPreviousBuffs;
    }

    private void SortBenefits()
    {
        // A stable split that keeps order within each group: types [A1, B2, C1, D2] become [B2,
        // D2, A1, C1].
        for (int i = 0; i < tempBenefits.Count; i++)
        {
            if (tempBenefits[i].type == (int)MerlinTowerBenefitItemRender.BenefitType.MarchCapacity)
            {
                marchCapacityBenefits.Add(tempBenefits[i]);
            }
            else
            {
                nonMarchCapacityBenefits.Add(tempBenefits[i]);
            }
        }
        
        benefits.AddRange(marchCapacityBenefits);
        benefits.AddRange(nonMarchCapacityBenefits);
    }

    private void UpdateStaticLables()
    {
        title.text = ScriptLocalization.Get(BUY_BENEFITS);
        owened.text = ScriptLocalization.Get(OWN_COLON);
        buyBenefitDes.text = ScriptLocalization.Get(BUY_BENEFITS_DES);
        buyBenefitAfterDes.text = ScriptLocalization.Get(BUY_BENEFITS_AFTER_DES);

        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("0", layer.ToString());
        layerTitle.text = ScriptLocalization.GetWithPara(GUARDIAN_BENEFIT, dict);
    }

    private void UpdateInitMagicValue()
    {
        // Without user data, the balance shows 0.
        if (MerlinTowerPayload.Instance.UserData == null)
        {
            magicCount = 0;
        }
        else
        {
            magicCount = MerlinTowerPayload.Instance.UserData.magic;
        }
        UpdateMagicValue(magicCount);
    }

    private void UpdateMagicValueAfterBought()
    {
        // The new balance comes from the buy response held in MerlinTowerPayload.BoughtBenefit.
        magicCount = MerlinTowerPayload.Instance.BoughtBenefit.magic;
        UdpateLocalCache();
        UpdateMagicValue(magicCount);
    }

    private void UdpateLocalCache()
    {
        // The cached user data takes the response's bought ids, magic and capacity, so a later
        // rebuild of the popup sees the purchase.
        if (MerlinTowerPayload.Instance.UserData.shopItems == null)
        {
            MerlinTowerPayload.Instance.UserData.shopItems = new List<int>();
        }
        
        MerlinTowerPayload.Instance.UserData.shopItems.Clear();
        MerlinTowerPayload.Instance.UserData.shopItems.AddRange(MerlinTowerPayload.Instance.BoughtBenefit.shopItems);
        MerlinTowerPayload.Instance.UserData.magic = MerlinTowerPayload.Instance.BoughtBenefit.magic;
        MerlinTowerPayload.Instance.UserData.capacity = MerlinTowerPayload.Instance.BoughtBenefit.capacity;
    }

    private void UpdateMagicValue(long value)
    {
        magicValue.text = value.ToString();
    }

    private void UpdateBenefits()
    {
        for (int i = 0; i < benefits.Count; i++)
        {
            // Each entry is a clone of the benefitSlot template, placed under the grid at the
            // origin with unit scale.
            var benefitItemObj = GameObject.Instantiate(benefitSlot);
            benefitItemObj.transform.parent = grid.transform;
            benefitItemObj.transform.localPosition = UnityEngine.Vector3.zero;
            benefitItemObj.transform.localScale = UnityEngine.Vector3.one;
            benefitItemObj.SetActive(true);

            var render = benefitItemObj.GetComponent<MerlinTowerBenefitItemRender>();
            
            // Defaults for an item the player has not bought.
            var isBought = false;
            var boughtLayer = -1;
            var boughtValue = 0.0f;
            var boughtPrice = 0;

            var boughtIds = MerlinTowerPayload.Instance.UserData.shopItems;

            if (boughtIds != null)
            {
                for (int boughtIndex = 0; boughtIndex < boughtIds.Count; boughtIndex++)
                {
                    // An exact shop id match gives that entry's floor; if it equals the shown
                    // floor, the floor counts as used, and the flag stays set for all later items.
                    if (benefits[i].internalId == boughtIds[boughtIndex])
                    {
                        MagicTowerMainInfo currentLayerInfo = ConfigManager.inst.DB_MagicTowerMain.GetData(benefits[i].MagicTowerMainId);
                        boughtLayer = currentLayerInfo.Level;
                        if (layer == boughtLayer)
                        {
                            hasBoughtInCurrentLayer = true;
                        }
                        break;
                    }
                }

                // A non-capacity item counts as bought when any bought non-capacity entry has the
                // same first property id; value, price and floor then come from that bought entry.
                // If X at 5 is offered here and X at 3 was bought on floor 2, the item shows 3
                // from floor 2.
                if (benefits[i].type != (int)MerlinTowerBenefitItemRender.BenefitType.MarchCapacity)
                {
                    List<Benefits.BenefitValuePair> valuePairs = benefits[i].Benefits.GetBenefitsPairs(false);
                    for (int boughtIndex = 0; boughtIndex < boughtIds.Count; boughtIndex++)
                    {
                        MagicTowerShopInfo bought = ConfigManager.inst.DB_MagicTowerShop.GetData(boughtIds[boughtIndex]);
                        MagicTowerMainInfo boughtLayerInfo = ConfigManager.inst.DB_MagicTowerMain.GetData(bought.MagicTowerMainId);
                        if (bought.type != (int)MerlinTowerBenefitItemRender.BenefitType.MarchCapacity)
                        {
                            List<Benefits.BenefitValuePair> boughtPairs = bought.Benefits.GetBenefitsPairs(false);
                            if (valuePairs[0].internalID == boughtPairs[0].internalID)
                            {
                                isBought = true;
                                boughtLayer = boughtLayerInfo.Level;
                                boughtValue = boughtPairs[0].value;
                                boughtPrice = bought.price;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Any bought capacity entry marks every capacity item as bought; there is no
                    // break, so the last such entry's floor wins.
                    for (int boughtIndex = 0; boughtIndex < boughtIds.Count; boughtIndex++)
                    {
                        MagicTowerShopInfo boughtBenefit = ConfigManager.inst.DB_MagicTowerShop.GetData(boughtIds[boughtIndex]);
                        MagicTowerMainInfo boughtBenefitLayerInfo = ConfigManager.inst.DB_MagicTowerMain.GetData(boughtBenefit.MagicTowerMainId);
                        if (boughtBenefit.type == (int)MerlinTowerBenefitItemRender.BenefitType.MarchCapacity)
                        {
                            isBought = true;
                            boughtLayer = boughtBenefitLayerInfo.Level;
                        }
                    }
                }
            }

            MerlinTowerBenefitData data = new MerlinTowerBenefitData();
            
            // Name, icon and format come from the property definition of the first benefit pair.
            if (benefits[i].type != (int)MerlinTowerBenefitItemRender.BenefitType.MarchCapacity)
            {
                List<Benefits.BenefitValuePair> valuePairs = benefits[i].Benefits.GetBenefitsPairs(false);
                PropertyDefinition pd = valuePairs[0].propertyDefinition;
                data.benefitName = pd.Name;
                data.benefitIcon = pd.ImagePath;
                data.format = pd.Format;

                if (isBought)
                {
                    data.value = boughtValue;
                    data.price = boughtPrice;
                    data.boughtLayer = boughtLayer;
                }
                else
                {
                    // Only unbought items get the click handler; bought ones carry a boughtLayer,
                    // so the renderer locks them.
                    render.OnItemClickedHandler += OnItemClickedHandler;
                    data.value = valuePairs[0].value;
                    data.price = benefits[i].price;
                    data.boughtLayer = -1;
                }
            }
            else
            {
                data.benefitName = benefits[i].description;
                data.benefitIcon = "Texture/Benefits/" + benefits[i].icon;
                data.format = PropertyDefinition.FormatType.Percent;
                data.value = benefits[i].param1;
                data.price = benefits[i].price;
                // A capacity item shows as bought only if the shown floor is already used;
                // otherwise it stays clickable even when isBought is true.
                if (isBought && hasBoughtInCurrentLayer)
                {
                    data.boughtLayer = boughtLayer;
                }
                else
                {
                    data.boughtLayer = -1;
                    render.OnItemClickedHandler += OnItemClickedHandler;
                }
            }

            data.type = benefits[i].type;
            data.currentLayer = layer;
            // index links the renderer back to benefits for the buy request.
            data.index = i;
            data.isBought = isBought;
            data.boughtInCurrentLayer = hasBoughtInCurrentLayer;

            render.FeedData(data);
            renderList.Add(render);
        }
    }

    private void OnItemClickedHandler(MerlinTowerBenefitItemRender render)
    {
        // Checks run in order: enough magic first, then one purchase per floor.
        if (magicCount < render.Data.price)
        {
            UIManager.inst.toast.Show(ScriptLocalization.Get(NOT_ENOUGH_MANA), null);
        }
        else
        {
            if (hasBoughtInCurrentLayer)
            {
                UIManager.inst.toast.Show(ScriptLocalization.Get(ONLY_ONE_BUY), null);
            }
            else
            {
                // Types other than these two do nothing.
                switch (render.Data.type)
                {
                    case (int)MerlinTowerBenefitItemRender.BenefitType.DirectlyUse:
                        BuyNoneMarchCapacityBenefit(render);
                        break;
                    case (int)MerlinTowerBenefitItemRender.BenefitType.MarchCapacity:
                        BuyMarchCapacityBenefit(render);
                        break;
                }
            }
        }
    }

    private void BuyMarchCapacityBenefit(MerlinTowerBenefitItemRender render)
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        // The formatted value fills parameter "0" of the localized name template, as on the item
        // label.
        dict.Add("0", Utils.GetBenefitValueString(render.Data.format, render.Data.value));
        
        var param = new MerlinTowerBuyBuffConfirmPopup.Parameter();
        
        param.benefitName = ScriptLocalization.GetWithPara(render.Data.benefitName, dict);
        param.benefitIcon = render.Data.benefitIcon;
        param.price = render.Data.price;
        param.value = render.Data.value;
        param.format = render.Data.format;
        param.type = (int)MerlinTowerBenefitItemRender.BenefitType.MarchCapacity;

        param.onBuyClicked = delegate()
        {
            // Checked at confirm time: when troop capacity is full, a toast is shown and no
            // request is sent.
            if (MerlinTowerPayload.Instance.IsTroopCapacityFull)
            {
                UIManager.inst.toast.Show(ScriptLocalization.Get(TROOP_FULL_NOW), null);
                return;
            }

            var index = render.Data.index;
            currentBoughtItem = render;
            // The request carries the shop id of benefits[index], and its result arrives in
            // OnBuyCompleteCallback.
            MerlinTowerPayload.Instance.SendBuyBenefitRequest(OnBuyCompleteCallback, benefits[index].internalId);
        };  

        UI.UIManager.inst.OpenPopup("MerlinTower/MerlinTowerBuybuffWith2ButtonsPopup", param);  
    }

    private void BuyNoneMarchCapacityBenefit(MerlinTowerBenefitItemRender render)
    {
        var param = new MerlinTowerBuyBuffConfirmPopup.Parameter();
        
        // The name plus the formatted value, matching the item's own label.
        param.benefitName = render.Data.benefitName + Utils.GetBenefitValueString(render.Data.format, render.Data.value);
        param.benefitIcon = render.Data.benefitIcon;
        param.price = render.Data.price;
        param.type = (int)MerlinTowerBenefitItemRender.BenefitType.DirectlyUse;

        param.onBuyClicked = delegate(){
            var index = render.Data.index;
            currentBoughtItem = render;
            MerlinTowerPayload.Instance.SendBuyBenefitRequest(OnBuyCompleteCallback, benefits[index].internalId);
        };
        
        UI.UIManager.inst.OpenPopup("MerlinTower/MerlinTowerBuybuffWith2ButtonsPopup", param);    
    }

    private void OnBuyCompleteCallback(bool ret, object data)
    {
        // A failed purchase leaves every state unchanged; the data argument is not read, since the
        // response comes from the payload.
        if (ret)
        {
            hasBoughtInCurrentLayer = true;
            if (null != currentBoughtItem)
            {
                // The Bought setter labels the item with the shown floor.
                currentBoughtItem.Bought = true;
                currentBoughtItem.GetComponent<BoxCollider>().enabled = false;
            }
            UpdateMagicValueAfterBought();
            DisableAllBuffItems();
        }
    }

    private void DisableAllBuffItems()
    {
        // Once the floor is used, items that are neither bought nor just bought get an empty
        // label, and every collider is switched off.
        if (hasBoughtInCurrentLayer)
        {
            for (int i = 0; i < renderList.Count; i++)
            {
                if (!renderList[i].IsBought && currentBoughtItem != renderList[i])
                {
                    renderList[i].Disable = true;
                }
                renderList[i].GetComponent<BoxCollider>().enabled = false;
            }
        }
    }

    public void OnCloseBtnClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }

    private void ClearData()
    {
        for (int i = 0; i < renderList.Count; i++)
        {
            // Each renderer is detached, deactivated and unsubscribed before Destroy, which Unity
            // applies at the end of the frame.
            renderList[i].transform.parent = null;
            renderList[i].gameObject.SetActive(false);
            renderList[i].OnItemClickedHandler -= OnItemClickedHandler;
            UnityEngine.Object.Destroy(renderList[i].gameObject);
        }
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        ClearData();
    }
}
