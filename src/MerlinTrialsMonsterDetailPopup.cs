using System;
using UI;

/// <summary>
/// The details of a Merlin trials battle's monster ("MerlinTrials/MonsterDetailPopup").
/// </summary>
public class MerlinTrialsMonsterDetailPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public long battleId;
        /// <summary>
        /// Called with the battle id to focus its city on the trials map.
        /// </summary>
        public Action<long> onFocus;
        /// <summary>
        /// Called with the battle id when a battle started from the popup is over.
        /// </summary>
        public Action<long> onBattleFinished;
    }
}
