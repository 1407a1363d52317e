using UI;

/// <summary>
/// The popup shown when a Merlin trials group is completed ("MerlinTrials/MerlinLevelCompletePopup").
/// </summary>
public class MerlinTrialsLevelCompletePopup : Popup
{
    public class Parameter : PopupParameter
    {
        /// <summary>
        /// The completed trial group (MerlinTrialsMainInfo.trialId).
        /// </summary>
        public int groupId;
    }
}
