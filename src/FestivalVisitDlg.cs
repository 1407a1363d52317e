/*
 * Shows the visit dialog for a festival event tile. OnShow resolves the map tile at the given
 * coordinate, its visit config and its monster display data, then spawns the monster model under
 * the dialog and sets the cost item's icon. UpdateUI fills the labels and the five reward slots.
 * AttackHandler starts a visit march to the stored coordinate and closes the dialog. OnSecond
 * closes the dialog once the tile is owned and its count has run out. OnHide unsubscribes that
 * check and releases the reward slots, the icon and the monster instance.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;
using Ixnelix;
using Builder.Hospital;
using Server;
using DB;
using UI;
using SimpleTime = Services.SimpleTime;

public class FestivalVisitDlg : Dialog
{
    public UILabel title;
    public UILabel desc;
    public UILabel labelX;
    public UILabel labelY;
    public UILabel leftCount;
    public UITexture monsterIcon;
    public RewardNormalItem[] rewardItems;
    public UITexture itemIcon;
    public UILabel itemCost;

    public UIButton attackBt;

    public UILabel normalTip;

    public PVEMonsterPreview previewPrefab;

    /// <summary>
    /// Tile state captured in OnShow and read later by UpdateUI, OnSecond and AttackHandler.
    /// </summary>
    private Coordinate _targetLocation;
    private TileData _tileData;
    private FestivalVisitInfo visitInfo;
    private MonsterDisplayInfo monsterInfo;
    /// <summary>
    /// Model instance spawned in OnShow; Clear destroys it, so each show builds a fresh one.
    /// </summary>
    private GameObject monster;

    private PVEMonsterPreview preview;

    private bool _open = false;

    public class Parameter : Dialog.DialogParameter
    {
        public Coordinate coordinate;
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        if (orgParam != null)
        {
            _targetLocation = param.coordinate;
            _tileData = PVPMapData.MapData.GetReferenceAt(_targetLocation);
            visitInfo = ConfigManager.inst.DB_FestivalVisit.GetData(_tileData.ResourceId);
            monsterInfo = ConfigManager.inst.DB_MonsterDisplay.GetDataByType(visitInfo.type);

            AudioManager.Instance.StopAndPlaySound("sfx_monster_click_event_white_knight");
            // The prefab path comes from the visit type. If nothing loads, the dialog shows
            // without a model and the rest of the setup still runs.
            GameObject go = AssetManager.Instance.HandyLoad(ConfigWorldEncounter.GetMonsterPrefabPath(visitInfo.type)) as GameObject;
            if (go != null)
            {
                GameObject gObject = GameObject.Instantiate(go) as GameObject;
                monster = gObject;
                gObject.transform.parent = transform;
                // NGUITools.SetLayer applies the layer to the model and all of its children, so
                // the whole model renders on the UI3D layer.
                NGUITools.SetLayer(gObject, LayerMask.NameToLayer("UI3D"));
                // Without display data the model falls back to the parent's origin, unit scale and
                // no rotation.
                if (monsterInfo != null)
                {
                    gObject.transform.localPosition = monsterInfo.offsetValue;
                    gObject.transform.localScale = monsterInfo.scalingValue;
                    gObject.transform.localRotation = monsterInfo.rotationValue;
                }
                else
                {
                    gObject.transform.localPosition = Vector3.zero;
                    gObject.transform.localScale = Vector3.one;
                    gObject.transform.localRotation = Quaternion.identity;
                }
            }

            // One visit costs exactly one item, so the button is enabled only with at least one in
            // stock. UpdateUI turns the cost label red at zero.
            itemCost.text = "1";
            attackBt.isEnabled = DBManager.inst.DB_Item.GetQuantity(visitInfo.itemCostId) >= 1;
            ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(visitInfo.itemCostId);
            if (item != null)
            {
                BuilderFactory.Instance.Build(itemIcon, item.ImagePath);
            }
        }

        UpdateUI();
    }

    private void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += OnSecond;
    }

    /// <summary>
    /// Once subscribed, this runs every second. When the tile has an owner and its remaining count
    /// Value is zero or less, the dialog closes.
    /// </summary>
    private void OnSecond(int serverTime)
    {
        if (_tileData != null)
        {
            if (_tileData.OwnerID > 0 && _tileData.Value <= 0)
            {
                OnCloseHandler();
            }
        }
    }

    public void OnCloseHandler()
    {
        UIManager.inst.CloseDlg();
    }
    private void Clear()
    {
        for (int i = 0; i < rewardItems.Length; ++i)
        {
            rewardItems[i].Clear();
        }
        BuilderFactory.Instance.Release(itemIcon);
        Destroy(monster);
        preview = null;
    }

    private void RemoveEventHandler()
    {
        // Checking availability first avoids reaching for the oscillator once it is no longer
        // available, for example during teardown.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }
    }

    private void UpdateUI()
    {
        if (_tileData == null)
        {
            return;
        }
        labelX.text = _targetLocation.X.ToString();
        labelY.text = _targetLocation.Y.ToString();

        if (visitInfo != null)
        {
            // Value is the tile's remaining count. It is shown as is in leftCount, and the event
            // counts as open only while Value is above zero.
            _open = _tileData.Value > 0;
            title.text = visitInfo.LOC_Name;
            desc.text = visitInfo.LOC_Description;
            leftCount.text = _tileData.Value.ToString();
            // Needs at least five reward slots. Each name is a localization key and each image a
            // file under the UI texture path.
            rewardItems[0].SetData(RewardNormalItem.RewardType.item, ScriptLocalization.Get(visitInfo.reward_display_name_1, true), Utils.GetUITextPath() + visitInfo.reward_display_image_1);
            rewardItems[1].SetData(RewardNormalItem.RewardType.item, ScriptLocalization.Get(visitInfo.reward_display_name_2, true), Utils.GetUITextPath() + visitInfo.reward_display_image_2);
            rewardItems[2].SetData(RewardNormalItem.RewardType.item, ScriptLocalization.Get(visitInfo.reward_display_name_3, true), Utils.GetUITextPath() + visitInfo.reward_display_image_3);
            rewardItems[3].SetData(RewardNormalItem.RewardType.item, ScriptLocalization.Get(visitInfo.reward_display_name_4, true), Utils.GetUITextPath() + visitInfo.reward_display_image_4);
            rewardItems[4].SetData(RewardNormalItem.RewardType.item, ScriptLocalization.Get(visitInfo.reward_display_name_5, true), Utils.GetUITextPath() + visitInfo.reward_display_image_5);

            if (DBManager.inst.DB_Item.GetQuantity(visitInfo.itemCostId) <= 0)
            {
                itemCost.color = Color.red;
            }
            else
            {
                itemCost.color = Color.white;
            }
        }
    }

    public void AttackHandler()
    {
        // When every march slot is in use, only the warning shows and the dialog stays open.
        if (DBManager.inst.DB_March.GetUsedMarchSlotCount() >= PlayerData.inst.playerCityData.marchSlot)
        {
            GameEngine.Instance.marchSystem.ShowMaxMarchSlotMessage();
            return;
        }
        else
        {
            // The dialog closes right after this request is sent, so the callback only reacts to
            // failures. An errno of 1200080 refreshes the target block on the map; any other code,
            // or a reply without errno, is ignored.
            GameEngine.Instance.marchSystem.StartVisit(_targetLocation, (ret, orgData) =>{
                if (!ret)
                {
                    Hashtable data = orgData as Hashtable;
                    if (data != null && data.ContainsKey("errno"))
                    {
                        int errorCode = 0;
                        int.TryParse(data["errno"].ToString(), out errorCode);
                        switch(errorCode)
                        {
                            case 1200080:
                                Utils.RefreshBlock(_targetLocation);
                                break;
                        }
                    }
                }
            });
        }
        UIManager.inst.CloseDlg();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        // Drops the per-second check and then releases everything OnShow created, so a hidden
        // dialog cannot close itself later.
        base.OnHide(orgParam);
        RemoveEventHandler();
        Clear();
    }
}
