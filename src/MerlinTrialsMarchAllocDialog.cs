using System;
using UI;

/// <summary>
/// The march dialog that sends troops against a Merlin trials battle ("MerlinTrials/MerlinTrialsMarchAllocDlg").
/// </summary>
public class MerlinTrialsMarchAllocDialog : Dialog
{
    public class Parameter : DialogParameter
    {
        public long battleId;
        /// <summary>
        /// Called with the battle id when the battle is over.
        /// </summary>
        public Action<long> onBattleFinishCallback;
    }
}
