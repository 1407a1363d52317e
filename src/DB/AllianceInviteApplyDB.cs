/*
 * Keeps each player's applications and invitations in a map keyed first by player uid and then by
 * alliance id, so a player has at most one entry per alliance. UpdateDatas takes the server's rows
 * (an ArrayList of Hashtables), creates any missing entries and decodes each row into its entry.
 * Remove deletes a single entry. onDataChanged fires only when a decode reports a change or a
 * removal actually deletes something. GetDataByUid and IsApplied read the map back, and IsApplied
 * always asks about the player in PlayerData.inst.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// A player's application to an alliance, or an alliance's invitation to a player (table
    /// "alliance_invite_apply"): one row per player and alliance.
    /// </summary>
    public class AllianceInviteApplyData : BaseData
    {
        /// <summary>
        /// Values of status: 0 is the player's own application and 1 is the alliance's invitation.
        /// </summary>
        public const int STATUS_APPLY = 0;
        public const int STATUS_INVITE = 1;

        public long uid;
        public long allianceId;
        public int status;
        public long time;

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "uid", ref uid);
            changed |= DatabaseTools.UpdateData(data, "alliance_id", ref allianceId);
            changed |= DatabaseTools.UpdateData(data, "status", ref status);
            changed |= DatabaseTools.UpdateData(data, "time", ref time);
            return changed;
        }
    }

    /// <summary>
    /// The applications and invitations, keyed by player and alliance. onDataChanged gets the
    /// player's uid and the alliance id of a row that was added, changed or removed.
    /// </summary>
    public class AllianceInviteApplyDB
    {
        public event System.Action<long, long> onDataChanged;

        /// <summary>
        /// Player uid to alliance id to entry. A second row for the same pair updates the existing
        /// entry instead of adding another.
        /// </summary>
        private Dictionary<long, Dictionary<long, AllianceInviteApplyData>> _datas = new Dictionary<long, Dictionary<long, AllianceInviteApplyData>>();

        public void UpdateDatas(object orgDatas, long updateTime)
        {
            ArrayList rows = orgDatas as ArrayList;
            if (rows == null)
                return;
            for (int i = 0; i < rows.Count; i++)
            {
                Hashtable row = rows[i] as Hashtable;
                long uid = 0;
                long allianceId = 0;
                // A row is skipped when it is not a Hashtable or when reading uid or alliance_id
                // returns false; the row's status is not checked.
                if (row == null || !DatabaseTools.UpdateData(row, "uid", ref uid) || !DatabaseTools.UpdateData(row, "alliance_id", ref allianceId))
                    continue;
                Dictionary<long, AllianceInviteApplyData> byAlliance;
                if (!_datas.TryGetValue(uid, out byAlliance))
                {
                    byAlliance = new Dictionary<long, AllianceInviteApplyData>();
                    _datas.Add(uid, byAlliance);
                }
                AllianceInviteApplyData data;
                // The entry is added before it is decoded, so it stays in the map even when Decode
                // returns false.
                if (!byAlliance.TryGetValue(allianceId, out data))
                {
                    data = new AllianceInviteApplyData();
                    byAlliance.Add(allianceId, data);
                }
                // Only a reported change raises the event. Rows that decode with nothing new stay
                // silent.
                if (data.Decode(row, updateTime))
                    Publish_OnDataChanged(uid, allianceId);
            }
        }

        public void Remove(long uid, long allianceId)
        {
            Dictionary<long, AllianceInviteApplyData> byAlliance;
            // Removing a pair that is not stored changes nothing and raises no event.
            if (_datas.TryGetValue(uid, out byAlliance) && byAlliance.Remove(allianceId))
                Publish_OnDataChanged(uid, allianceId);
        }

        /// <summary>
        /// The applications and invitations of a player.
        /// </summary>
        public List<AllianceInviteApplyData> GetDataByUid(long uid)
        {
            // A new list is built on every call, so callers may change it freely; an unknown uid
            // gives an empty list.
            List<AllianceInviteApplyData> result = new List<AllianceInviteApplyData>();
            Dictionary<long, AllianceInviteApplyData> byAlliance;
            if (_datas.TryGetValue(uid, out byAlliance))
                result.AddRange(byAlliance.Values);
            return result;
        }

        /// <summary>
        /// True when the player has a pending application to the alliance.
        /// </summary>
        public bool IsApplied(long allianceId)
        {
            Dictionary<long, AllianceInviteApplyData> byAlliance;
            AllianceInviteApplyData data;
            // An invitation (status 1) for this alliance gives false, because only an application
            // counts.
            return _datas.TryGetValue(PlayerData.inst.uid, out byAlliance)
                && byAlliance.TryGetValue(allianceId, out data)
                && data.status == AllianceInviteApplyData.STATUS_APPLY;
        }

        private void Publish_OnDataChanged(long uid, long allianceId)
        {
            if (onDataChanged != null)
                onDataChanged(uid, allianceId);
        }
    }
}
