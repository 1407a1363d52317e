/*
 * Switches the tower mode's HUD between the floor view and the kingdom view. Setup hides both HUDs
 * and then enters whichever view the payload says the player is in. EnterTower and EnterKingdom
 * each show one HUD, hide the other and switch the shared public HUD to the matching location;
 * Shutdown hides both.
 */
using UnityEngine;

namespace MerlinTower
{
    public class MerlinTowerSystem : MonoBehaviour {

        [SerializeField] private MerlinFloorHud _merlinFloorHud;
        [SerializeField] private MerlinKingdomHud _merlinKingdomHud;

        public void Setup() {

            _merlinFloorHud.gameObject.SetActive(false);
            _merlinKingdomHud.gameObject.SetActive(false);

            if (MerlinTowerPayload.Instance.UserData.IsInTower) {
                EnterTower();
            }
            else {
                EnterKingdom();
            }
        }

        public void Shutdown()
        {
            _merlinFloorHud.Hide();
            _merlinKingdomHud.Hide();
        }

        public void EnterTower()
        {
            _merlinFloorHud.Show();
            _merlinKingdomHud.Hide();
            UI.UIManager.inst.publicHUD.SwitchToPart(GAME_LOCATION.MERLIN_TOWER_FLOOR);
        }

        public void EnterKingdom()
        {
            _merlinFloorHud.Hide();
            _merlinKingdomHud.Show();
            UI.UIManager.inst.publicHUD.SwitchToPart(GAME_LOCATION.MERLIN_TOWER_KINGDOM);
        }

    }
}
