using System;
using UI;

/// <summary>
/// The chest popup of a Merlin trials battle ("MerlinTrials/MerlinTrialsChestPopup").
/// </summary>
public class MerlinTrialsChestPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public MerlinTrialsMainInfo merlinMainInfo;
        public MerlinChestStatus chestStatus;
        /// <summary>
        /// Called with true when the chest's rewards were collected.
        /// </summary>
        public Action<bool> onChestCollected;
    }
}
