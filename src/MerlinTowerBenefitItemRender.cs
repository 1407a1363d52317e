/*
 * Renders one benefit entry in the tower shop and passes clicks to its owner. FeedData copies a
 * MerlinTowerBenefitData into fields and rebuilds the labels and icon. An entry whose boughtLayer
 * is not -1 shows a bought label for that floor and turns off its collider, so it cannot be
 * clicked. After a purchase, the store popup uses the Bought and Disable setters to mark the
 * chosen item and grey out the rest.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class MerlinTowerBenefitItemRender : MonoBehaviour
{
    /// <summary>
    /// Values match the type field of the shop config and of MerlinTowerBenefitData; MarchCapacity
    /// entries treat their name as a localization template.
    /// </summary>
    public enum BenefitType
    {
        DirectlyUse = 1,
        MarchCapacity = 2,
    }

    private const string USE_CONSUME = "id_use_consume";
    private const string HAVE_BOUGHT = "tower_floor_benefit_bought_description";

    public UILabel benefitName;
    public UILabel cost;
    public UILabel bought;
    public UILabel price;
    public UITexture benefitIcon;

    public System.Action<MerlinTowerBenefitItemRender> OnItemClickedHandler;

    private bool isBought = false;

    private MerlinTowerBenefitData data;
    private int type;
    private int currentLayer;
    private int boughtLayer;
    private bool boughtInCurrentLayer = false;

    public bool IsBought { get { return isBought; } }

    /// <summary>
    /// Setting true shows the bought label with currentLayer (the floor being browsed) and disables
    /// the collider; setting false changes nothing.
    /// </summary>
    public bool Bought
    {
        set
        {
            if (value)
            {
                NGUITools.SetActive(bought.gameObject, value);
                GetComponent<BoxCollider>().enabled = false;
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("0", currentLayer.ToString());
                bought.text = ScriptLocalization.GetWithPara(HAVE_BOUGHT, dict);
            }
        }
    }

    /// <summary>
    /// Setting true shows the bought label with empty text; it leaves the collider alone, and
    /// setting false changes nothing.
    /// </summary>
    public bool Disable
    {
        set
        {
            if (value)
            {
                bought.text = string.Empty;
                NGUITools.SetActive(bought.gameObject, value);
            }
        }
    }

    public MerlinTowerBenefitData Data { get { return data; } }

    public void FeedData(MerlinTowerBenefitData data)
    {
        // Null input keeps the previous data and UI as they were.
        if (data == null)
        {
            return;
        }

        this.data = data;
        type = data.type;
        currentLayer = data.currentLayer;
        boughtLayer = data.boughtLayer;
        isBought = data.isBought;
        
        UpdateUI();
    }

    private void UpdateUI()
    {
        cost.text = ScriptLocalization.Get(USE_CONSUME);
        price.text = data.price.ToString();
        // The label and collider are reset on every refresh, so the item starts clickable before
        // UpdateBoughtItem applies the bought state.
        bought.gameObject.SetActive(false);
        GetComponent<BoxCollider>().enabled = true;

        BuilderFactory.Instance.HandyBuild(benefitIcon, data.benefitIcon, null, true, false, string.Empty);

        // For MarchCapacity, the formatted value fills parameter "0" of the localized name
        // template; other types append the formatted value to the raw name.
        if (type == (int)BenefitType.MarchCapacity)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("0", Utils.GetBenefitValueString(data.format, data.value));
            benefitName.text = ScriptLocalization.GetWithPara(data.benefitName, dict);
        }
        else
        {
            benefitName.text = data.benefitName + Utils.GetBenefitValueString(data.format, data.value);    
        }

        UpdateBoughtItem();
    }

    private void UpdateBoughtItem()
    {
        // -1 means not bought; any other value is shown as the floor where the item was bought.
        if (boughtLayer != -1)
        {
            NGUITools.SetActive(bought.gameObject, true);
            GetComponent<BoxCollider>().enabled = false;

            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("0", boughtLayer.ToString());
            bought.text = ScriptLocalization.GetWithPara(HAVE_BOUGHT, dict);
        }
    }

    /// <summary>
    /// Does nothing when no handler is subscribed; the store subscribes only for items that can
    /// still be bought.
    /// </summary>
    public void OnItemClicked()
    {
        if (OnItemClickedHandler != null)
        {
            OnItemClickedHandler(this);
        }
    }
}
