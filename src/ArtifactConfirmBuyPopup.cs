/*
 * Asks the player to confirm buying one time-limited artifact from the shop, given a shop id,
 * prices and a completion callback through Parameter. OnShow stores the parameter, pins the
 * quantity controls at one, and fills the name, description, images and price labels. Pressing buy
 * sends a purchase request for exactly one item. On success it runs the callback, plays a sound,
 * shows a toast and closes.
 */
using UI;
using UnityEngine;

public class ArtifactConfirmBuyPopup : Popup
{
    /// <summary>
    /// The purchase request always uses this count, and OnShow locks the slider and the input text
    /// to 1 to match.
    /// </summary>
    private const int ARTIFACT_BUY_MAX_COUNT = 1;
    public UILabel artifactName;
    public UILabel artifactDesc;
    public UITexture artifactTexture;
    public UITexture artifactFrame;
    public UIInput buyCountInput;
    public UISlider buyCountSlider;
    public UILabel artifactNormalPrice;
    public UILabel artifactSpecialPrice;
    public UILabel artifactNoSpecialPrice;
    private long _artifactShopId;
    private long _normalPrice;
    private long _specialPrice;
    private System.Action _onBuyFinished;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        ArtifactConfirmBuyPopup.Parameter content = orgParam as ArtifactConfirmBuyPopup.Parameter;
        // When the parameter is not of this popup's type, the previous shop id, prices and
        // callback remain in place.
        if(content != null)
        {
            _artifactShopId = content.artifactShopId;
            _normalPrice = content.normalPrice;
            _specialPrice = content.specialPrice;
            _onBuyFinished = content.onBuyFinished;
        }
        buyCountSlider.value = 1;
        buyCountSlider.enabled = false;
        buyCountInput.value = 1.ToString();
        UpdateUI();
    }

    public void OnCloseBtnPressed()
    {
        UIManager.inst.ClosePopup(ID, null);
    }

    public void OnBuyBtnPressed()
    {

        // On failure the callback does nothing, so the popup stays open. On success the popup
        // closes even if the sound and toast were skipped for missing config.
        ArtifactSalePayload.Instance.BuyLimitedArtifact(_artifactShopId, ARTIFACT_BUY_MAX_COUNT, (ret, data) =>
        {
            if (ret)
            {
                if (_onBuyFinished != null)
                {
                    _onBuyFinished();
                }
                var artifactShopInfo = ConfigManager.inst.DB_ArtifactShop.Get(_artifactShopId);
                if(artifactShopInfo != null)
                {
                    var artifactInfo = ConfigManager.inst.DB_Artifact.Get(artifactShopInfo.artifactId);
                    if(artifactInfo != null)
                    {
                        AudioManager.Instance.StopAndPlaySound("sfx_item_buy");
                        ToastManager.Instance.AddBasicToast(artifactInfo.ImagePath, "toast_item_buy_item_title", "toast_artifact_buy_success").SetPriority(-1);
                    }
                }
                OnCloseBtnPressed();
            }
        });
    }

    private void UpdateUI()
    {
        // A special price counts as real only when it is non-negative and differs from the normal
        // price. For normal 500 and special 400, both price groups show. For special -1 or special
        // 500, only the plain normal-price group shows.
        NGUITools.SetActive(artifactNormalPrice.transform.parent.gameObject, _specialPrice != _normalPrice && _specialPrice >= 0);
        NGUITools.SetActive(artifactNoSpecialPrice.transform.parent.gameObject, _specialPrice == _normalPrice || _specialPrice < 0);
        var artifactShopInfo = ConfigManager.inst.DB_ArtifactShop.Get( _artifactShopId);
        if (artifactShopInfo != null)
        {
            var artifactInfo = ConfigManager.inst.DB_Artifact.Get(artifactShopInfo.artifactId);
            if (artifactInfo != null)
            {
                artifactName.text = artifactInfo.Name;
                if (artifactInfo.activeEffect == "magic_source_stone")
                {
                    artifactDesc.text = artifactInfo.GetSpecialDescription(artifactInfo.deleteTypeParam, (int)artifactInfo.activeEffectValue);
                }
                else
                {
                    artifactDesc.text = artifactInfo.Description;
                }

                BuilderFactory.Instance.HandyBuild(artifactFrame, artifactInfo.TimeLimitedArtifactFramePath, null);
                BuilderFactory.Instance.HandyBuild(artifactTexture, artifactInfo.ImagePath, null);
            }
        }
        // Both normal-price labels get the same formatted text, so whichever group is visible
        // shows the normal price.
        artifactNoSpecialPrice.text = artifactNormalPrice.text = Utils.FormatThousands(_normalPrice.ToString());
        artifactSpecialPrice.text = Utils.FormatThousands(_specialPrice.ToString());
    }

    public class Parameter : Popup.PopupParameter
    {
        public long artifactShopId;
        public long normalPrice;
        /// <summary>
        /// -1 marks "no special price", which UpdateUI treats the same as a special price equal to
        /// the normal one.
        /// </summary>
        public long specialPrice = -1L;
        public System.Action onBuyFinished;
    }
}
