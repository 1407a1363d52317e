/*
 * Displays one reward as a label plus an icon, drawn on one of three widgets chosen by
 * DisplayType. A UISprite gets a sprite name, while a UI2DSprite or UITexture is filled through
 * BuilderFactory.HandyBuild. Each SetData overload first picks the display type from the reward
 * type. HideOther then activates the chosen widget and hides the other two, and GetImagePath
 * supplies the path applied to the widget that GetUIWidget returns. With autoLoad set, Start loads
 * the icon for the serialized rewardType without any SetData call. Clear releases the two widgets
 * built through BuilderFactory.
 */
using UnityEngine;
using NextPlatform;

public class RewardNormalItem : MonoBehaviour {

    /// <summary>
    /// None means no widget has been chosen yet; SetDisplaytype only fills the value in while it is
    /// None.
    /// </summary>
    public enum DisplayTypeEum
    {
        None,
        UISprite,
        UI2DSprite,
        UITexture,
    }

    public enum RewardType
    {
        none,
        food,
        wood,
        ore,
        silver,
        gold,
        lord_exp,
        dragon_exp,
        alliance_fund,
        alliance_exp,
        alliance_donation,
        honor,
        item,
    }

    public UILabel rewardName;
    public UITexture itemIcon;
    public UI2DSprite ui2dSprite;
    public UISprite resourceIcon;
    public RewardNormalItem.DisplayTypeEum DisplayType;
    public RewardNormalItem.RewardType rewardType;
    /// <summary>
    /// When true, Start loads the icon for rewardType itself, and the count-only SetData skips its
    /// own load.
    /// </summary>
    public bool autoLoad;

    private void Start()
    {
        if (this.autoLoad)
        {
            this.AutoLoad();
        }
    }
    /// <summary>
    /// Loads the icon for the rewardType field rather than for any argument. If DisplayType is
    /// still None, GetUIWidget returns null and nothing is drawn.
    /// </summary>
    private void AutoLoad()
    {
        string imagePath = this.GetImagePath(this.rewardType, 0);
        UIWidget uiwidget =  this.GetUIWidget();
        UISprite uisprite = uiwidget as UISprite;
        if (uisprite == null)
        {
            if (uiwidget != null)
            {
               BuilderFactory.Instance.HandyBuild(uiwidget, imagePath, null, true, false, string.Empty);
                return;
            }
        }
        else
        {
            // In the UISprite case GetUIWidget returned resourceIcon, so the path is used as its
            // atlas sprite name.
            this.resourceIcon.spriteName = imagePath;
        }
    }

    /// <summary>
    /// Setting a type other than None before SetData fixes the widget choice, because
    /// SetDisplaytype then leaves it alone.
    /// </summary>
    public void SetDisplayType(DisplayTypeEum DisplayType)
    {
        this.DisplayType = DisplayType;
    }
    /// <summary>
    /// 资源加载
    /// </summary>
    public void SetData(long count, RewardNormalItem.RewardType type = RewardType.none)
    {
        // The type argument only steers SetDisplaytype. The icon comes from AutoLoad, which reads
        // the rewardType field; it is loaded here only when autoLoad is off, because otherwise
        // Start already loaded it.
        this.rewardName.text = count.ToString();
        this.SetDisplaytype(type);
        this.HideOther();
        if (!this.autoLoad)
        {
            AutoLoad();
        }
    }

    /// <summary>
    /// Shows a caller-given name instead of a count. An empty path falls back to the icon for the
    /// reward type, looked up with item id 0.
    /// </summary>
    public void SetData(
      RewardNormalItem.RewardType type,
      string name,
      string path = "")
    {
        this.SetDisplaytype(type);
        this.rewardName.text = name;
        this.HideOther();
        UIWidget uiWidget = this.GetUIWidget();
        if (string.IsNullOrEmpty(path))
            path = this.GetImagePath(type, 0);
        UISprite uisprite = uiWidget as UISprite;
        if (uisprite == null)
        {
            if ((UnityEngine.Object)uiWidget != (UnityEngine.Object)null)
                BuilderFactory.Instance.HandyBuild(uiWidget, path, (System.Action<bool, object>)null, true, false, string.Empty);
        }
        else
            this.resourceIcon.spriteName = path;
    }

    /// <summary>
    /// With a positive count the label shows the formatted count for plain rewards, after an "X"
    /// for items; with count zero or less it shows the item's localized name, and stays unchanged if
    /// the item id is unknown.
    /// </summary>
    public void SetData(
      RewardNormalItem.RewardType type,
      int count,
      int item_id = 0)
    {
        this.SetDisplaytype(type);
        this.HideOther();
        // For example, count 0 with item_id 5 shows item 5's localized name. Count 250 with
        // item_id 5 shows "X" followed by the formatted 250, and count 250 with item_id 0 shows
        // only the formatted number.
        if (count <= 0)
        {
            ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(item_id);
            if (itemStaticInfo != null)
                this.rewardName.text = itemStaticInfo.LocName;
        }
        else
            this.rewardName.text = (item_id <= 0 ? string.Empty : "X") + Utils.FormatThousands(count.ToString());
        // A known item id overrides the type's icon; RewardType.item has no entry in the type
        // table, so items get their picture this way.
        string imagePath = this.GetImagePath(type, item_id);
        UIWidget uiWidget = this.GetUIWidget();
        UISprite uisprite = uiWidget as UISprite;
        if (uisprite == null)
        {
            // No widget for the current display type means no icon is drawn.
            if (!((UnityEngine.Object)uiWidget != (UnityEngine.Object)null))
                return;
            BuilderFactory.Instance.HandyBuild(uiWidget, imagePath, (System.Action<bool, object>)null, true, false, string.Empty);
        }
        else
            this.resourceIcon.spriteName = imagePath;
    }

    /// <summary>
    /// Only fills DisplayType while it is None, so the first reward type shown decides the widget
    /// and later calls with another type keep it. Plain resources and lord experience use the atlas
    /// sprite. Dragon experience, alliance fund, alliance experience and honor use the 2D sprite,
    /// and everything else, including item, none and alliance donation, uses the texture.
    /// </summary>
    private void SetDisplaytype(RewardNormalItem.RewardType type)
    {
        if (this.DisplayType != DisplayTypeEum.None)
            return;
        switch (type)
        {
            case RewardNormalItem.RewardType.food:
            case RewardNormalItem.RewardType.wood:
            case RewardNormalItem.RewardType.ore:
            case RewardNormalItem.RewardType.silver:
            case RewardNormalItem.RewardType.gold:
            case RewardNormalItem.RewardType.lord_exp:
                this.DisplayType = DisplayTypeEum.UISprite;
                break;
            case RewardNormalItem.RewardType.dragon_exp:
            case RewardNormalItem.RewardType.alliance_fund:
            case RewardNormalItem.RewardType.alliance_exp:
            case RewardNormalItem.RewardType.honor:
                this.DisplayType = DisplayTypeEum.UI2DSprite;
                break;
            default:
                this.DisplayType = DisplayTypeEum.UITexture;
                break;
        }
    }

    /// <summary>
    /// Releases only the widgets filled through BuilderFactory; resourceIcon just holds a sprite
    /// name.
    /// </summary>
    public void Clear()
    {
        if ((UnityEngine.Object)this.ui2dSprite != (UnityEngine.Object)null)
            BuilderFactory.Instance.Release((UIWidget)this.ui2dSprite);
        if (!((UnityEngine.Object)this.itemIcon != (UnityEngine.Object)null))
            return;
        BuilderFactory.Instance.Release((UIWidget)this.itemIcon);
    }
    /// <summary>
    ///  获取贴图路径
    /// </summary>
    private string GetImagePath(RewardNormalItem.RewardType type, int item_id = 0)
    {
        // Item lookup comes first: an item id above zero whose item exists returns its ImagePath,
        // while an unknown id falls through to the type table. Atlas sprite names are returned for
        // the UISprite types and Texture/Alliance paths for alliance rewards. Types with no entry,
        // such as dragon_exp, item and none, get an empty path.
        string empty = string.Empty;
        if (item_id > 0)
        {
            ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(item_id);
            if (itemStaticInfo != null)
                return itemStaticInfo.ImagePath;
        }
        switch (type)
        {
            case RewardNormalItem.RewardType.food:
                return "food_icon";
            case RewardNormalItem.RewardType.wood:
                return "wood_icon";
            case RewardNormalItem.RewardType.ore:
                return "ore_icon";
            case RewardNormalItem.RewardType.silver:
                return "silver_icon";
            case RewardNormalItem.RewardType.gold:
                return "icon_currency_premium";
            case RewardNormalItem.RewardType.lord_exp:
                return "xp_icon";
            case RewardNormalItem.RewardType.alliance_exp:
                return "Texture/Alliance/alliance_exp";
            case RewardNormalItem.RewardType.alliance_fund:
                return "Texture/Alliance/alliance_fund";
            case RewardNormalItem.RewardType.honor:
                return "Texture/Alliance/alliance_honor";
            case RewardType.alliance_donation:
                return "Texture/Alliance/alliance_donate";
            default:
                return empty;
        }
    }

    /// <summary>
    /// Maps DisplayType to its widget. None gives null, which callers treat as nothing to draw.
    /// </summary>
    private UIWidget GetUIWidget()
    {
        UIWidget uiWidget = (UIWidget)null;
        switch (this.DisplayType)
        {
            case DisplayTypeEum.UISprite:
                uiWidget = (UIWidget)this.resourceIcon;
                break;
            case DisplayTypeEum.UI2DSprite:
                uiWidget = (UIWidget)this.ui2dSprite;
                break;
            case DisplayTypeEum.UITexture:
                uiWidget = (UIWidget)this.itemIcon;
                break;
        }
        return uiWidget;
    }

    /// <summary>
    /// Activates the widget for DisplayType and deactivates the other two; with None all three are
    /// left as they are.
    /// </summary>
    private void HideOther()
    {
        switch (this.DisplayType)
        {
            case DisplayTypeEum.UISprite:
                this.SetGO((UIWidget)this.ui2dSprite, false);
                this.SetGO((UIWidget)this.itemIcon, false);
                this.SetGO((UIWidget)this.resourceIcon, true);
                break;
            case DisplayTypeEum.UI2DSprite:
                this.SetGO((UIWidget)this.ui2dSprite, true);
                this.SetGO((UIWidget)this.itemIcon, false);
                this.SetGO((UIWidget)this.resourceIcon, false);
                break;
            case DisplayTypeEum.UITexture:
                this.SetGO((UIWidget)this.ui2dSprite, false);
                this.SetGO((UIWidget)this.itemIcon, true);
                this.SetGO((UIWidget)this.resourceIcon, false);
                break;
        }
    }

    /// <summary>
    /// Unassigned widgets are skipped, so a prefab may leave out the ones it does not use.
    /// </summary>
    private void SetGO(UIWidget widget, bool visable = false)
    {
        if (!((UnityEngine.Object)widget != (UnityEngine.Object)null))
            return;
        NGUITools.SetActive(widget.gameObject, visable);
    }
}
