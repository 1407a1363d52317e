/*
 * The main phantom screen shows the dragon's name and power, a rotatable 3D model, and either a
 * summon control or a countdown control. OnShow builds the model view, reads the player's dragon
 * record and fills the content. It then subscribes to the per-second tick, dragon data changes and
 * NGUI drags. OnHide undoes these subscriptions, clears the button handlers and disposes the
 * model. Both the summon and add buttons open the phantom list dialog.
 */
using System;
using DB;
using UI;
using UnityEngine;

public class DragonPhantomMainDlg : Dialog
{
    public class Parameter : DialogParameter
    {
    }

    [Serializable]
    private class Panel
    {
        public UIButton ButtonHelp;
        public UILabel LabelPhantomName;
        public UILabel LabelPhantomPower;
        public GameObject GoSummonEffect;
        public UITexture DragonTexture;
        public GameObject DragonRoot;
        /// <summary>
        /// Divisor for drag rotation. With a factor of 2, a 100-pixel drag turns the model 50
        /// degrees; larger values turn it more slowly.
        /// </summary>
        public float DragonRotateFactor = 1;
        
        public GameObject GoNoPhantomControl;
        public UIButton ButtonSummon;

        public GameObject GoPhantomControl;
        public UITexture TexIcon;
        public UILabel LabelRemainTime;
        public UIButton ButtonAdd;
        public GameObject RootNoPhantomEffect;
    }

    [SerializeField]
    private Panel panel;

    private DragonData dragonData;
    private DragonView dragonView;
    
    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
    }
    
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        // A new view is created on every show, mounted at the origin with a 45-degree yaw and
        // scale 400.
        dragonView = new DragonView();
        dragonView.Mount(panel.DragonRoot.transform);
        dragonView.SetPosition(Vector3.zero);
        dragonView.SetRotation(Quaternion.Euler(0, 45, 0));
        dragonView.SetScale(Vector3.one * 400);
        dragonView.SetRendererLayer(panel.DragonRoot.layer);
        
        // The dragon record is looked up by the player's uid, the same key OnDragonDataChanged
        // filters on.
        dragonData = DBManager.inst.DB_Dragon.Get(PlayerData.inst.uid);

        UpdateContent();
        
        Oscillator.Instance.secondEvent += OnSecond;
        DBManager.inst.DB_Dragon.onDataChanged += OnDragonDataChanged;
        UICamera.onDrag += OnDragEvent;
    }
    
    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
        DBManager.inst.DB_Dragon.onDataChanged -= OnDragonDataChanged;
        UICamera.onDrag -= OnDragEvent;
        UIEventListener.Get(panel.ButtonSummon.gameObject).onClick = null;
        UIEventListener.Get(panel.ButtonAdd.gameObject).onClick = null;
        Oscillator.Instance.secondEvent -= OnSecond;

        if (dragonView != null)
        {
            dragonView.Dispose();
            dragonView = null;
        }
    }

    private void UpdateContent()
    {
        if (dragonData == null)
        {
            return;
        }
        // An empty name stays empty instead of going through translation.
        string dragonName = !string.IsNullOrEmpty(dragonData.Name) ? Utils.XLAT(dragonData.Name) : string.Empty;
        panel.LabelPhantomName.text = Utils.XLAT("dragon_shadow_belonging_status", "0", dragonName);
        panel.LabelPhantomPower.text = PlayerData.inst.userData.dragon_power.ToString();
        
        //降临状况判定
        bool noPhantom = DragonPhantomUtils.GetPhantomLeftTime() <= 0;
        // noPhantom is true when no phantom time remains. It shows the summon control and hides the
        // countdown control.
        panel.GoNoPhantomControl.SetActive(noPhantom);
        panel.GoPhantomControl.SetActive(!noPhantom);
        
        BuilderFactory.Instance.HandyBuild(panel.TexIcon,
            "Texture/KingdomBuffIcons/kingdom_buff_dragon_phantom_time_percent");
        
        if (noPhantom)
        {
            UpdateNoPhantom();
        }
        // Runs in both cases, so every content update reloads the model and wires the add button.
        UpdateWithPhantom();
    }

    private void UpdateNoPhantom()
    {
        UIEventListener.Get(panel.ButtonSummon.gameObject).onClick = OnSummon;
    }
    
    private void UpdateWithPhantom()
    {
        if (dragonView != null)
        {
            DragonViewData paramData = DragonUtils.GetDragonViewData(PlayerData.inst.dragonData, 1, true);
            dragonView.LoadAsync(paramData, true, (ret, asset) =>
                                                  {
                                                      if (ret)
                                                      {
                                                          // The layer and the fly animation are applied only
                                                          // once the async load succeeds.
                                                          dragonView.SetRendererLayer(panel.DragonRoot.layer);
                                                          dragonView.PlayAnimation("fly", 0);
                                                      }
                                                  });
        }
        UIEventListener.Get(panel.ButtonAdd.gameObject).onClick = OnAdd;
    }
    
    private void OnDragonDataChanged(long dragonID)
    {
        // Change events arrive for any dragon ID, and only the player's own record triggers a
        // reload.
        if (dragonID == PlayerData.inst.uid)
        {
            dragonData = DBManager.inst.DB_Dragon.Get(dragonID);
            UpdateContent();
        }
    }

    private void OnDragEvent(GameObject go, Vector2 delta)
    {
        if (go != panel.DragonTexture.gameObject)
        {
            return;
        }
        // Only drags on the dragon texture count. The root turns about its up axis by -delta.x /
        // DragonRotateFactor degrees, so a 30-pixel drag with factor 1 turns it -30 degrees.
        panel.DragonRoot.transform.Rotate(Vector3.up, -delta.x / panel.DragonRotateFactor);
    }
    
    private void OnSecond(int second)
    {
        long delta = DragonPhantomUtils.GetPhantomLeftTime();
        if (delta > 0)
        {
            // Remaining seconds are recomputed from server time on each tick rather than counted
            // down locally.
            panel.LabelRemainTime.text = Utils.FormatTime1(delta);
        }
        else
        {
            UpdateContent();
            // The handler unsubscribes itself on expiry, so the label stays unchanged until OnShow
            // subscribes again.
            Oscillator.Instance.secondEvent -= OnSecond;
        }
    }
    
    private void OnSummon(GameObject go)
    {
        // The click is traced before the list dialog opens.
        OperationTrace.TraceClick(ClickArea.SummonDragonPhantom_Lair);
        UIManager.inst.OpenDlg("Dragon/DragonPhantomListDlg", new Dialog.DialogParameter(), true, true, true);
    }
    
    private void OnAdd(GameObject go)
    {
        UIManager.inst.OpenDlg("Dragon/DragonPhantomListDlg", new Dialog.DialogParameter(), true, true, true);
    }
}
