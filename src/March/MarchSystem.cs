using System;
using System.Collections;
using DB;
using I2.Loc;
using UI;

namespace March
{
    /// <summary>
    /// The player's marches on the world map: recalls marches and rallies, sends reinforcements
    /// home, starts scout and visit marches and checks whether a rally may be started. The server
    /// replies with the changed march rows, which reach DB_March through RequestManager.
    /// </summary>
    public class MarchSystem
    {
        /// <summary>
        /// Why a rally may not be started at a target; OK when it may.
        /// </summary>
        public enum LocalMarchCheckType
        {
            OK,
            NoRallyBuilding,
            NoAlliance,
            WonderMarchExists,
            MarchSlotFull,
        }

        /// <summary>
        /// Loads the player's marches again, so the map shows where they are now.
        /// </summary>
        public void LoadScene()
        {
            RequestManager.inst.SendLoader("PVP:" + ServerConst.str_method_loadUserMarch,
                Utils.Hash("uid", PlayerData.inst.uid), null, true, false);
        }

        public void Recall(long marchId)
        {
            RequestManager.inst.SendRequest("PVP:recallMarch", Utils.Hash(
                "uid", PlayerData.inst.uid,
                "march_id", marchId), null, true);
        }

        /// <summary>
        /// Calls back a rally that is already marching; callback runs once the server agreed.
        /// </summary>
        public void RecallRally(long rallyId, Action callback)
        {
            RequestManager.inst.SendRequest("rally:recall", Utils.Hash(
                "uid", PlayerData.inst.uid,
                "rally_id", rallyId), (bool ret, object data) =>
            {
                if (ret && callback != null)
                    callback();
            }, true);
        }

        /// <summary>
        /// Disbands a rally that is still gathering.
        /// </summary>
        public void CancelRally(long rallyId)
        {
            RequestManager.inst.SendRequest("rally:cancel", Utils.Hash(
                "uid", PlayerData.inst.uid,
                "rally_id", rallyId), null, true);
        }

        /// <summary>
        /// Sends the troops that player uid has reinforcing the player's city back home.
        /// </summary>
        public void SendTroopHome(long uid)
        {
            RequestManager.inst.SendRequest("PVP:sendReinforceBack", Utils.Hash(
                "uid", PlayerData.inst.uid,
                "back_uid", uid), null, true);
        }

        /// <summary>
        /// Sends the troops of player uid out of the alliance fortress fortressId.
        /// </summary>
        public void SendFortressTroopHome(long fortressId, int type, long uid)
        {
            RequestManager.inst.SendRequest("Map:sendFortressTroopBack", Utils.Hash(
                "uid", PlayerData.inst.uid,
                "fortress_id", fortressId,
                "type", type,
                "back_uid", uid), null, true);
        }

        public void StartScout(Coordinate target)
        {
            RequestManager.inst.SendRequest("PVP:startScout", Utils.Hash(
                "uid", PlayerData.inst.uid,
                "k", target.K,
                "x", target.X,
                "y", target.Y), null, true);
        }

        /// <summary>
        /// Starts a visit march to a festival tile; callback gets the server's answer.
        /// </summary>
        public void StartVisit(Coordinate target, Action<bool, object> callback)
        {
            RequestManager.inst.SendRequest("PVP:startVisit", Utils.Hash(
                "uid", PlayerData.inst.uid,
                "k", target.K,
                "x", target.X,
                "y", target.Y), callback, true);
        }

        /// <summary>
        /// True while any of the player's marches, other than a scout, starts or ends at the
        /// wonder or a wonder tower.
        /// </summary>
        public bool HasMarchToWonder()
        {
            return DBManager.inst.DB_March.HasWonderMarch();
        }

        /// <summary>
        /// The first requirement a rally at target misses: a war rally building, an alliance,
        /// no other march at the wonder when the target is the wonder or a tower, and a free
        /// march slot (of the alliance war's marches for an isAcMarch rally).
        /// </summary>
        public LocalMarchCheckType CanRally(Coordinate target, bool isAcMarch = false)
        {
            if (CityManager.inst.GetHighestBuildingLevelFor("war_rally") <= 0)
                return LocalMarchCheckType.NoRallyBuilding;
            if (PlayerData.inst.allianceId == 0)
                return LocalMarchCheckType.NoAlliance;
            if ((WonderUtils.IsWonder(target) || WonderUtils.IsWonderTower(target)) && HasMarchToWonder())
                return LocalMarchCheckType.WonderMarchExists;
            if (DBManager.inst.DB_March.GetUsedMarchSlotCount(isAcMarch) >= PlayerData.inst.playerCityData.marchSlot)
                return LocalMarchCheckType.MarchSlotFull;
            return LocalMarchCheckType.OK;
        }

        public string GetCheckTypeMsg(LocalMarchCheckType type)
        {
            switch (type)
            {
                case LocalMarchCheckType.NoRallyBuilding:
                    return ScriptLocalization.Get("march_rally_need_war_rally_description", true);
                case LocalMarchCheckType.NoAlliance:
                    return ScriptLocalization.Get("march_rally_need_alliance_description", true);
                case LocalMarchCheckType.WonderMarchExists:
                    return ScriptLocalization.Get("toast_throne_invasion_existing_garrison_march", true);
                case LocalMarchCheckType.MarchSlotFull:
                    return ScriptLocalization.Get("march_max_march_slots_description", true);
            }
            return string.Empty;
        }

        public void ShowMaxMarchSlotMessage()
        {
            UIManager.inst.toast.Show(GetCheckTypeMsg(LocalMarchCheckType.MarchSlotFull), null, 3f, false);
        }
    }
}
