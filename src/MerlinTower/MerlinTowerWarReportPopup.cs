using System.Collections;
using I2.Loc;
using UI;

namespace MerlinTower {

    /// <summary>
    /// The report of a Merlin tower fight ("MerlinTower/MerlinTowerWarReportPopup"), opened after
    /// the attack show: whether the fight was won, with the report the server sent.
    /// </summary>
    public class MerlinTowerWarReportPopup : Popup {

        public class Parameter : PopupParameter {

            public bool winWar;

            public Hashtable mailData;

            /// <summary>
            /// True for a fight against the tower's monster rather than another player.
            /// </summary>
            public bool isFightMonster;
        }

        public UILabel title;

        private Parameter _param;

        public override void OnOpen(UIControler.UIParameter orgParam = null)
        {
            base.OnOpen(orgParam);
            _param = orgParam as Parameter;
            if (title != null && _param != null)
            {
                title.text = ScriptLocalization.Get(_param.winWar ? "alliance_battles_uppercase_victory" : "alliance_battles_uppercase_defeat", true);
            }
        }

        public void OnCloseButtonClicked()
        {
            UIManager.inst.ClosePopup(ID);
        }
    }
}
