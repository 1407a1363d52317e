/*
 * Serves as the settings popup opened during a dragon knight dungeon run. On open it disables the
 * skill-settings button while the current room event is a battle, PVP or arena event. The step-out
 * button stops any battle and then returns to city mode under a cloud cover, either at once or
 * after handing that transition to SyncSearchPathToServer, depending on the dungeon's force-quit
 * job. Update closes the popup on any frame where the system is not ready.
 */
using UnityEngine;
using UI;

public class DragonKnightDungeonSettingPopup : Popup
{
    public UIButton m_SkillButton;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        // The flag is built by OR-ing three comparisons, so matching any one of the three event
        // types is enough to disable the skill button.
        bool end = false;
        end |= DragonKnightSystem.Instance.RoomManager.GetCurrentProcessingEventType() == RoomEventType.BattleEvent;
		end |= DragonKnightSystem.Instance.RoomManager.GetCurrentProcessingEventType() == RoomEventType.PVPEvent;
        end |= DragonKnightSystem.Instance.RoomManager.GetCurrentProcessingEventType() == RoomEventType.ArenaEvent;

        m_SkillButton.isEnabled = !end;
    }

    public void OnCloseBtnPressed() { UIManager.inst.ClosePopup(ID); }

    public void OnSkillSettingBtnPressed() 
    {
        UIManager.inst.ClosePopup(ID);
        UIManager.inst.OpenPopup("DragonKnight/DragonKnightSkillSettingPopup", null);
    }

    public void OnStepOutBtnPressed() {
        // cancel any battle
        BattleManager.Instance.Stop();

        // The transition first closes this popup and then switches the game mode inside the
        // cloud-cover callback.
        System.Action trans = () => {
            UIManager.inst.ClosePopup(ID);
            UIManager.inst.Cloud.CoverCloud(() => {
                GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode;
            });
        };

        // Leaving is immediate when there is no dungeon data, or when the force-quit job is
        // missing or has no time left; otherwise trans is handed to SyncSearchPathToServer instead
        // of running here.
        bool outimm = false;
        var dungeonData = DB.DBManager.inst.DB_DragonKnightDungeon.GetDragonKnightDungeonData();
        if(dungeonData != null) {
            JobHandle quitJob = JobManager.Instance.GetJob(dungeonData.ForceQuitJobId);
            if(quitJob == null || quitJob.LeftTime() <= 0) {
                outimm = true;
            }
        } else {
            outimm = true;
        }
        if(outimm) {
            // leave immediately
            trans();
            return;
        }
        DragonKnightSystem.Instance.RoomManager.SyncSearchPathToServer(trans, null);
    }

    /// <summary>
    /// Runs every frame while the popup is active.
    /// </summary>
    void Update() {
        if(!DragonKnightSystem.Instance.IsReady) {
            UIManager.inst.ClosePopup(ID);
        }
    }
}
