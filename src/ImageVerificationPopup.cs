/*
 * Shows an image-choice check: it downloads a question image for the current player's stored
 * question id, lets the player pick one of several tile buttons, and sends the chosen index to the
 * server. OnShow wires tile clicks and two MessageHub ports, and OnHide unwires the ports. All
 * loading goes through LoadVerificationCode, which stops any running coroutine first, so only one
 * load runs at a time. A pass closes the popup; a failure loads a fresh image and plays an error
 * tip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using I2.Loc;
using MsgPack;
using DB;
using UI;

public class ImageVerificationPopup : Popup
{
    public class Parameter : Popup.PopupParameter
    {
        /// <summary>
        /// Read from the player's stored verification record on every access, so it gives the
        /// latest question id; with no record it logs an error and returns an empty string.
        /// </summary>
        public string questionId
        {
            get
            {
                var db_OfflineVerification = DBManager.inst.DB_OfflineVerification;
                var data = db_OfflineVerification.Get(PlayerData.inst.uid);

                if (data != null)
                    return data.qid;

                Debug.LogError("No Verfication Data Found.");
                return string.Empty;
            }
        }
    }

    [SerializeField]
    protected UITexture _verificationTexture;

    [SerializeField]
    protected UIButton _buttonRefresh;

    [SerializeField]
    protected UIButton _buttonVerification;

    [SerializeField]
    protected GameObject _selectTag;

    [SerializeField]
    protected Animation _errorTipAnimation;

    [SerializeField]
    protected UIButton[] _allButtons;

    /// <summary>
    /// True from the start of a load until an image is shown; tile clicks are ignored while it is
    /// set.
    /// </summary>
    bool _requesting = false;
    Parameter _parameter = null;
    protected int _selectIndex;
    Texture2D _downloadedTexture = null;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        _parameter = orgParam as Parameter;

        _selectTag.SetActive(false);

        for (int i = 0; i < _allButtons.Length; i++)
        {
            // Copied per iteration so each lambda captures its own tile index rather than the
            // shared loop variable.
            int index = i;

            _allButtons[i].onClick.Add(new EventDelegate(
                () =>
                {
                    OnTileClicked(index);
                }
            ));
        }

        MessageHub.inst.GetPortByAction("suspect:checkOfflineAnswer").AddEvent(OnVerificationResponse);
        MessageHub.inst.GetPortByAction("suspect:refreshQuestion").AddEvent(OneRefreshVerificationCodeResponse);
        _errorTipAnimation.gameObject.SetActive(false);

        LoadVerificationCode();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        MessageHub.inst.GetPortByAction("suspect:checkOfflineAnswer").RemoveEvent(OnVerificationResponse);
        MessageHub.inst.GetPortByAction("suspect:refreshQuestion").RemoveEvent(OneRefreshVerificationCodeResponse);
    }

    protected void LoadVerificationCode(bool refresh = false)
    {
        StopAllCoroutines();
        StartCoroutine(LoadVerificationCodeCoroutine(refresh));
    }
    
    protected IEnumerator LoadVerificationCodeCoroutine(bool refresh = false)
    {
        if (GameEngine.IsReady())
        {
            UI.UIManager.inst.ShowSystemBlocker("FullScreenWait");
        }

        // The previously downloaded texture is destroyed before a new one is fetched, since it is
        // no longer shown.
        _verificationTexture.mainTexture = null;
        if (_downloadedTexture != null)
        {
            Destroy(_downloadedTexture);
            _downloadedTexture = null;
        }
        _requesting = true;
        _buttonRefresh.isEnabled = false;
        _buttonVerification.isEnabled = false;
        _selectTag.SetActive(false);

        // A refresh first asks the server for a new question; the callback only sets flags, and
        // the loop below polls them.
        if (refresh)
        {
            bool alreadyRefreshed = false;
            bool refreshReplied = false;

            RequestManager.inst.SendRequest("suspect:refreshQuestion", null, 
                (bool result, object data) => 
                {
                    refreshReplied = true;
                    if (result)
                    {
                        alreadyRefreshed = true;
                    }
                },
                true
                );

            // Yields one frame at a time until the refresh request replies.
            while (!refreshReplied)
                yield return null;

            // A failed refresh stops here with only the refresh button re-enabled, and no image is
            // downloaded.
            if (!alreadyRefreshed)
            {
                if (GameEngine.IsReady())
                {
                    UI.UIManager.inst.HideSystemBlocker("FullScreenWait");
                }
                _buttonRefresh.isEnabled = true;
                yield break;
            }
        }

        var url = NetApi.inst.BuildVerificationImageUrl(_parameter.questionId + ".jpg");
        var time = 10;

        if(GameEngine.IsReady())
        {
            UI.UIManager.inst.ShowSystemBlocker("FullScreenWait");
        }
        
        // Up to ten download attempts: each failure, whether an error or no texture, decrements
        // time, and the first good texture ends the loop.
        while (time > 0)
        {
            var www = new WWW(url);
            yield return www;

            var texture = string.IsNullOrEmpty(www.error) ? www.texture : null;
            www.Dispose();

            if (texture)
            {
                _requesting = false;
                _downloadedTexture = texture;
                _verificationTexture.mainTexture = texture;
                _buttonRefresh.isEnabled = true;
                // The verification button stays off until a tile is picked in OnTileClicked.
                _buttonVerification.isEnabled = false;
                break;
            }

            time--;
        }

        // Reached after success or after all ten attempts fail; in the latter case the image stays
        // empty and _requesting stays true, so tiles cannot be picked until a later load succeeds.
        _buttonRefresh.isEnabled = true;

        if(GameEngine.IsReady())
        {
            UI.UIManager.inst.HideSystemBlocker("FullScreenWait");
        }        
    }

    public void OnTileClicked(int tileIndex)
    {
        if (_requesting)
            return;
        
        _selectTag.SetActive(true);
        _selectTag.transform.position = _allButtons[tileIndex].gameObject.transform.position;
        _selectIndex = tileIndex;
        _buttonVerification.isEnabled = true;
    }

    public void OnButtonRefreshClicked()
    {
        LoadVerificationCode(true);
    }

    /// <summary>
    /// Sends the last tile chosen in OnTileClicked as code; the outcome arrives through
    /// OnVerificationResponse.
    /// </summary>
    public void OnButtonVerificationClicked(int index)
    {
        var param = new Hashtable();
        param["code"] = _selectIndex;

        RequestManager.inst.SendRequest("suspect:checkOfflineAnswer",
            param,
            null, // Result will be sent back by MessageHub later
            true
            );
    }

    /// <summary>
    /// A server push on the refreshQuestion port reloads the image without asking for another
    /// refresh.
    /// </summary>
    protected void OneRefreshVerificationCodeResponse(object data)
    {
        LoadVerificationCode();
    }

    protected void OnVerificationResponse(object data)
    {
        var tips = data as Hashtable;

        if (tips != null)
        {
            var status = 0L;

            DatabaseTools.UpdateData(tips, "status", ref status);

            // Any status other than 1 counts as failure and replaces the question image.
            if (status == 1)
            {
                UIManager.inst.toast.Show(ScriptLocalization.Get("account_verification_passed_description", true));
                UIManager.inst.ClosePopup(ID);
            }            
            else
            {
                LoadVerificationCode();
                PlayErrorTip();
            }
        }
    }

    protected void PlayErrorTip()
    {
        _errorTipAnimation.gameObject.SetActive(true);
        _errorTipAnimation.Play("VerificationTip");
    }
}
