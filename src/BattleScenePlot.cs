/*
 * Builds and positions the player's HUD under this object. Initialize creates the HUD once from
 * the battle scene's prefab, leaves it inactive and sets its height for the given model;
 * SetHudActive shows or hides it afterwards.
 */
using UnityEngine;

public class BattleScenePlot : MonoBehaviour
{
    public RoundPlayer         Player;

    RoundPlayerHud      _playerHud;
    public void Initialize(string model)
    {
        if (!_playerHud) {
            var go = DragonKnightSystem.Instance.Controller.BattleScene.PlayerHudPrefab;
            go     = UnityEngine.Object.Instantiate<GameObject>(go);
            go.SetActive(false);
            _playerHud = go.GetComponent<RoundPlayerHud>();
            // Passing false keeps the prefab's local values relative to this object, so the
            // localPosition set below is measured from here.
            _playerHud.transform.SetParent(transform, false);
        }

        if (_playerHud) {
            var configuration = DragonKnightUIConfiguration.Instance.GetConfiguration();
            float y;
            if (!configuration.TryGetValue(model, out y)) {
                // Models missing from the configuration get this height.
                y     = 5.3f;
            }
            _playerHud.transform.localPosition = new Vector3(0f, y, 0f);
        }
    }

    public void SetHudActive(bool active)
    {
        if (_playerHud) {
            _playerHud.gameObject.SetActive(active);
        }
    }

    public RoundPlayerHud PlayerHud
    {
        get { return _playerHud; }
    }
}
