/*
 * Lets the player name their dragon while a 3D preview of it is shown. On show, the input is
 * prefilled with a localized default name and the dragon model loads asynchronously under
 * dragonroot. Each input change recounts the name's UTF-8 bytes against a limit of 15. OK is
 * enabled only for names of 3 to 15 bytes. The rename is sent from OnClose, so closing by either
 * button submits the current input, disposes the preview and may start the dragon-skill tutorial.
 */
using System;
using System.Text;
using UI;
using UnityEngine;

public class DragonNamePopup : Popup
{
    public UILabel mCharsRemainingValue;
    public UIInput mCityNameInput;
    public UILabel mCityNameInputLabel;
    public UIButton mOkBtn;
    public UISprite mStatusSprite;
    public Transform dragonroot;
    
    private DragonView _dragonView;

    public void SetDetails()
    {
        this.mCityNameInput.value = Utils.XLAT("dragon_init_name_placeholder");
        byte[] bytes = UTF8Encoding.UTF8.GetBytes(this.mCityNameInput.text);
        // The counter counts UTF-8 bytes, not characters, against the limit of 15.
        this.mCharsRemainingValue.text = string.Format("{0}/" + 15, bytes.Length);
        this.mStatusSprite.spriteName = "green_tick";
        // OK starts enabled without running CheckName on the prefilled name.
        this.mOkBtn.isEnabled = true;

        CreateDragon();
    }

    public void OnCloseBtn()
    {
        UIManager.inst.CloseTopPopup();
    }

    public void OnInputChanged()
    {
        string text = this.mCityNameInputLabel.text;
        int byteCount = 0;
        // An empty label skips encoding and shows 0/15.
        if (text.Length != 0)
        {
            byte[] bytes = UTF8Encoding.UTF8.GetBytes(text);
            byteCount = bytes.Length;
        }
        this.mCharsRemainingValue.text = string.Format("{0}/" + 15, byteCount);
        if (this.CheckName())
        {
            this.mStatusSprite.spriteName = "green_tick";
            this.mOkBtn.isEnabled = true;
        }
        else
        {
            this.mStatusSprite.spriteName = "red_cross";
            this.mOkBtn.isEnabled = false;
        }
    }
    
    private bool CheckName()
    {
        string text = this.mCityNameInputLabel.text;
        if (text.Length == 0)
        {
            return false;
        }
        byte[] bytes = UTF8Encoding.UTF8.GetBytes(text);
        // The check is by bytes. Three ASCII letters (3 bytes) pass, and one 3-byte character also
        // passes. Six 3-byte characters make 18 bytes and fail.
        bool lengthOutOfRange = bytes.Length < 3 || bytes.Length > 15;
        return !lengthOutOfRange;
    }

    public void OnOKBtnPressed()
    {
        // Closing triggers OnClose, which performs the rename; OK adds nothing else.
        this.OnCloseBtn();
    }

    private void CreateDragon()
    {
        // Disposes any earlier preview before building a new one.
        ReleaseDragon();
        DragonViewData paramData = DragonUtils.GetDragonViewData(PlayerData.inst.dragonData, 1, false);
        _dragonView = new DragonView();
        _dragonView.Mount(dragonroot, Vector3.zero, Quaternion.Euler(Vector3.one), Vector3.one);
        _dragonView.LoadAsync(paramData, true, (bool ret, UnityEngine.Object asset) =>
        {
            // The renderer layer is matched to dragonroot's layer only after the load succeeds.
            if (ret)
            {
                _dragonView.SetRendererLayer(dragonroot.gameObject.layer);
            }
        });
        _dragonView.OnStateChange += OnDragonViewStateChange;
    }
    
    private void OnDragonViewStateChange(SpriteView.State oldState, SpriteView.State newState)
    {
        if (oldState == SpriteView.State.Initialized && newState == SpriteView.State.Loaded)
        {
        }
    }
    
    private void ReleaseDragon()
    {
        if (_dragonView != null)
        {
            _dragonView.Dispose();
        }
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        this.SetDetails();
    }
    
    public override void OnClose(UIControler.UIParameter orgParam)
    {
        string text = this.mCityNameInput.value;
        // An empty input falls back to the localized default name, so RenameDragon always receives
        // a non-empty name.
        if (text.Length == 0)
        {
            text = Utils.XLAT("dragon_init_name_placeholder");
        }
        PlayerData.inst.dragonController.RenameDragon(text);

        base.OnClose(orgParam);
        // The preview is disposed after the base close has run.
        ReleaseDragon();

        if (!NewTutorial.skipTutorial)
        {
            string mainStrp = NewTutorial.Instance.GetRecordPoint("Tutorial_dragon_skill");

            // The same record point is passed to LoadTutorialData as the place to resume.
            if ("finished" != mainStrp)
            {
                NewTutorial.Instance.InitTutorial("Tutorial_dragon_skill");
                NewTutorial.Instance.LoadTutorialData(mainStrp);
            }
        }
    }

}
