using UI;

namespace MerlinTower
{
    /// <summary>
    /// The Merlin tower's battle log ("MerlinTower/MerlinTowerWarLogPop").
    /// </summary>
    public class MerlinTowerWarLogPop : Popup
    {
        public class Parameter : PopupParameter
        {
            /// <summary>
            /// The log page shown first, counted from 1.
            /// </summary>
            public int PageIndex;
        }
    }
}
