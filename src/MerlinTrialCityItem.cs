/*
 * Draws one challenge city on the trials map and handles its circular menu with details and
 * challenge buttons. Init pulls the battle id and the owner's callbacks from
 * MerlinTrialCityItemData, builds the monster and type icons, instantiates the city prefab, and
 * sets the lock, defeated and effect state from the monster status. Tapping the city asks the
 * owner to select or deselect it, while the menu itself opens or closes only through
 * ShowCircleMenu. The challenge and detail screens report focus and battle-finished events, which
 * are forwarded to the owner through the stored handlers.
 */
using System;
using UI;
using UnityEngine;

public class MerlinTrialCityItem : ComponentRenderBase
{
    private const string VFX_PATH = "Prefab/VFX/MerlinTrials/fx_merlin_trial_challenged";

    public GameObject _circleMenuGO;
    public GameObject _groupBg;
    public UIButton _attackBtn;
    public UIButton _checkBtn;
    public GameObject _monsterGo;
    public UITexture _monsterIcon;
    public UISprite _monsterTypeIcon;
    public GameObject _monsterKilled;
    public GameObject _lockGo;
    public GameObject _cityRoot;
    public UILabel _attackLabel;
    public UILabel _viewLabel;

    /// <summary>
    /// Tracks whether the circle menu is open. OnCityClick uses it to choose between select and
    /// deselect.
    /// </summary>
    private bool _showCircleMenu;
    private Action<long> _onSelectHandler;
    private Action<long> _onFocusHandler;
    private Action<long> _onBattleFinishHandler;

    private GameObject _city;
    private Material _smokeMaterial;
    /// <summary>
    /// Challenged-city effect, created once per item and reused across Init calls until Dispose
    /// deletes it.
    /// </summary>
    private IVfx _vfx;

    public long BattleId { get; private set; }

    public override void Init()
    {
        base.Init();

        MerlinTrialCityItemData cityItemData = data as MerlinTrialCityItemData;

        _showCircleMenu = false;
        _circleMenuGO.SetActive(false);

        BattleId = cityItemData.battleId;
        _onSelectHandler = cityItemData.onSelectAction;
        _onFocusHandler = cityItemData.onFocusAction;
        _onBattleFinishHandler = cityItemData.onBattleFinishAction;

        MerlinTrialsMainInfo monsterInfo = ConfigManager.inst.DB_MerlinTrialsMain.Get(BattleId);
        BuilderFactory.Instance.HandyBuild(_monsterIcon, monsterInfo.IconPath, null, true, false, string.Empty);
        // The type icon comes from the trial group named by the entry's trialId, not from the
        // entry itself.
        MerlinTrialsGroupInfo groupInfo = ConfigManager.inst.DB_MerlinTrialsGroup.Get(monsterInfo.trialId);
        _monsterTypeIcon.spriteName = groupInfo.TypeIconPath;

        UnityEngine.Object theComponentAsset = AssetManager.Instance.Load(monsterInfo.CityImagePath);
        UpdateCity(theComponentAsset as GameObject);

        if (_vfx == null)
        {
            _vfx = VfxManager.Instance.Create(VFX_PATH);
            // Moves the effect to the NGUI layer, the same layer as the UI it overlays.
            NGUITools.SetLayer(_vfx.gameObject, LayerMask.NameToLayer("NGUI"));
        }

        MerlinMonsterStatus monsterStatus = MerlinTrialsHelper.inst.GetMonsterStatus(BattleId);

        // Only a defeated monster plays the effect, attached at this item's transform. Locked and
        // attackable cities stop it, so a reused item does not keep an old effect running.
        switch (monsterStatus)
        {
            case MerlinMonsterStatus.locked:
                _lockGo.SetActive(true);
                _monsterKilled.SetActive(false);
                _vfx.Stop();
                break;

            case MerlinMonsterStatus.defeated:
                _lockGo.SetActive(false);
                _monsterKilled.SetActive(true);
                _vfx.Play(transform);
                break;

            case MerlinMonsterStatus.can_attack:
                _lockGo.SetActive(false);
                _monsterKilled.SetActive(false);
                _vfx.Stop();
                break;
        }
    }

    public override void Dispose()
    {
        base.Dispose();

        if (_vfx != null)
        {
            VfxManager.Instance.Delete(_vfx);
            _vfx = null;
        }

        if (_smokeMaterial != null)
        {
            Destroy(_smokeMaterial);
            _smokeMaterial = null;
        }
    }

    private void UpdateCity(GameObject cityPrefab)
    {
        if (_city != null)
        {
            // Destroy takes effect only at the end of the frame, so the old city is detached
            // first. Otherwise the smoke search below would still find its renderers under
            // _cityRoot.
            _city.transform.parent = null;
            Destroy(_city);
        }

        _city = Instantiate(cityPrefab);
        NGUITools.SetLayer(_city, LayerMask.NameToLayer("NGUI"));
        _city.transform.parent = _cityRoot.transform;
        // The city sits 30 units above the root at 1.2 times its prefab scale.
        _city.transform.localPosition = new Vector3(0, 30, 0);
        _city.transform.localScale = Vector3.one * 1.2f;

        // Every SpriteRenderer under the root, not only those in the new city, gets this item's
        // material with the Unlit/Transparent Colored shader.
        if (_smokeMaterial == null)
        {
            _smokeMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
        }
        SpriteRenderer[] _smokes = _cityRoot.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0, imax = _smokes.Length; i < imax; i++)
        {
            _smokes[i].sharedMaterial = _smokeMaterial;
        }

    }

    public void OnCityClick()
    {
        if (_showCircleMenu)
        {
            // Passing -1 asks the owner to clear the selection when this city's menu is already
            // open.
            OnSelect(-1);
        }
        else
        {
            OnSelect(BattleId);
        }
    }

    public void ShowCircleMenu(bool show)
    {
        _showCircleMenu = show;
        _circleMenuGO.SetActive(_showCircleMenu);

        if (_showCircleMenu)
        {
            _viewLabel.text = Utils.XLAT("id_details");
            _attackLabel.text = Utils.XLAT("id_challenge");

            PlayButtonAnimation();
            AudioManager.Instance.PlaySound("sfx_kingdom_map_click_city", false);
        }
    }

    private void PlayButtonAnimation()
    {
        // Scale starts at zero so the menu does not flash at full size before the tween's first
        // update.
        CircleAnimation(0f);
        var easetype = iTween.EaseType.easeInOutBack;

        // iTween drives a value from 0 to 1 over 0.1 seconds and calls CircleAnimation and
        // OnComplete by name on this GameObject, so renaming either method stops the animation.
        // easeInOutBack briefly overshoots below 0 and above 1.
        var t = iTween.Hash(new object[]{
            "from", 0f,
            "to", 1f,
            "time", 0.1f,
            "easetype", easetype,
            "onupdate", "CircleAnimation",
            "oncomplete", "OnComplete"
        });
        iTween.ValueTo(gameObject, t);
    }

    private void CircleAnimation(float value)
    {
        _circleMenuGO.transform.localScale = new Vector3(1, 1, 1) * value;
    }

    private void OnComplete()
    {
        // Pins the final scale at exactly 1 after the eased overshoot.
        CircleAnimation(1f);
    }

    public void OnAttackClick()
    {
        // The open-day check comes first, so on a closed day its toast shows even for a locked
        // city.
        if (!MerlinTrialsHelper.inst.IsOpenDay(BattleId))
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_trial_not_open"), null, 3f, false);
            return;
        }

        MerlinMonsterStatus monsterStatus = MerlinTrialsHelper.inst.GetMonsterStatus(BattleId);

        if (monsterStatus == MerlinMonsterStatus.locked)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_trial_complete_previous_challenge"), null, 3f, false);
            return;
        }

        // The march dialog reports back through OnBattleFinished, which forwards the battle id to
        // the owner's handler.
        UIManager.inst.OpenDlg("MerlinTrials/MerlinTrialsMarchAllocDlg",
            new MerlinTrialsMarchAllocDialog.Parameter()
            {
                battleId = BattleId,
                onBattleFinishCallback = OnBattleFinished
            }
            , true, true, true);
    }

    public void OnViewClick()
    {
        // The detail popup gets both callbacks, so focusing a city or finishing a battle from
        // there reaches the owner in the same way as a challenge started from the menu.
        UIManager.inst.OpenPopup("MerlinTrials/MonsterDetailPopup",
            new MerlinTrialsMonsterDetailPopup.Parameter()
            {
                battleId = BattleId
                ,
                onFocus = OnFocus
                ,
                onBattleFinished = OnBattleFinished
            });
    }

    private void OnFocus(long battleId)
    {
        if (_onFocusHandler != null)
        {
            _onFocusHandler(battleId);
        }
    }

    private void OnSelect(long battleId)
    {
        if (_onSelectHandler != null)
        {
            _onSelectHandler(battleId);
        }
    }

    private void OnBattleFinished(long battleId)
    {
        if (_onBattleFinishHandler != null)
        {
            _onBattleFinishHandler(battleId);
        }
    }
}

public class MerlinTrialCityItemData : IComponentData
{
    public long battleId;
    public Action<long> onSelectAction;
    public Action<long> onFocusAction;
    public Action<long> onBattleFinishAction;
}
