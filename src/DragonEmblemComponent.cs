/*
 * Renders one emblem in the scrolling list from a DragonEmblemComponentData fed in by the base
 * class. Selection is tracked through a static field shared by all instances, so only one item
 * shows its highlight. Clicking selects the item and reports it through OnSelectedHandler, and
 * pressing shows a delayed item tip.
 */
using System;
using UnityEngine;

public class DragonEmblemComponent : ComponentRenderBase
{
    /// <summary>
    /// Shared across every list item, and Dispose on any item clears it.
    /// </summary>
    static DragonEmblemComponent current;

    public System.Action<DragonEmblemComponent> OnSelectedHandler;

    public UITexture icon;
    public UITexture background;
    public UILabel labelEnhanceLevel;
    public UILabel labelCount;
    public GameObject selected;

    public GameObject isEquiped;

    public DragonEmblemComponentData componentData;

    public GameObject newFlag;

    public override void Init()
    {
        componentData = data as DragonEmblemComponentData;

        // Level 0 hides the label, so only upgraded emblems show a value such as +3.
        bool showLevel = componentData.emblemInfo.level >= 1;
        labelEnhanceLevel.gameObject.SetActive(showLevel);
        if (showLevel)
        {
            labelEnhanceLevel.text = "+" + componentData.emblemInfo.level;
        }

        labelCount.text = componentData.Count.ToString();
        Utils.SetActive(selected, false);

        if (isEquiped != null)
        {
            // The equipped mark shows for any emblem sitting in a slot, meaning any slot index
            // other than -1.
            isEquiped.SetActive(componentData.slotIndex != -1);
        }
        if (newFlag != null)
        {
            newFlag.SetActive(componentData.isNew);
        }

        BuilderFactory.Instance.Build(icon, componentData.itemInfo.ImagePath);
        BuilderFactory.Instance.Build(background, componentData.emblemInfo.QualityImagePath);

        UIEventListener.Get(gameObject).onClick = OnItemClick;
        UIEventListener.Get(gameObject).onPress = OnItemPress;
    }

    public override void Dispose()
    {
        UIEventListener.Get(gameObject).onClick = null;
        UIEventListener.Get(gameObject).onPress = null;

        BuilderFactory.Instance.Release(icon);
        BuilderFactory.Instance.Release(background);

        current = null;
    }

    public void Select()
    {
        // Clears the previous item's highlight so that at most one stays lit. Selecting also
        // clears this item's new flag.
        if (current != null &&
            current != this)
        {
            Utils.SetActive(current.selected, false);
        }

        current = this;

        Utils.SetActive(newFlag, false);
        Utils.SetActive(selected, true);
    }

    public void OnItemClick(GameObject go)
    {
        Select();

        if(OnSelectedHandler!=null)
        {
            OnSelectedHandler(this);
        }
    }

    public void OnItemPress(GameObject go, bool state)
    {
        if (state)
            Utils.DelayShowTip(componentData.ItemID, transform, 0, 0, 0);
        else
            Utils.StopShowItemTip();
    }
}
