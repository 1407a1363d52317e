/*
 * Hosts the attack cinematic and then hands off to the battle report. OnOpen passes the win flag
 * and show parameters to MerlinTowerAttachShowManager and keeps the render texture hidden until
 * the show reports it has begun. OnClose runs when the manager's battle timer closes the top popup
 * or the close button is pressed; it stops the show and then opens the war report if report data
 * was given.
 */
using UI;

namespace MerlinTower {

    public class MerlinTowerAttackShowPopup : Popup {

        public class Parameter : PopupParameter {

            public MerlinTowerAttackShowPara para;
            public UserMerlinTowerData towerData;
            public bool isWin;

            public System.Collections.Hashtable warReportData;
        }

        public UITexture tex;

        private bool _isWin;
        private System.Collections.Hashtable _warReportData;

        public override void OnOpen(UIControler.UIParameter orgParam = null)
        {
            base.OnOpen(orgParam);
            Parameter p = orgParam as Parameter;

            _isWin = p.isWin;
            _warReportData = p.warReportData;

            tex.gameObject.SetActive(false);

            // Set before Startup because the battle timer reads IsWin to pick the ending.
            MerlinTowerAttachShowManager.Instance.IsWin = _isWin;

            MerlinTowerAttachShowManager.Instance.Startup(p.para, p.towerData);

            MerlinTowerAttachShowManager.Instance.onAttackShowBegin += ShowRenderTexture;

        }

        public override void OnClose(UIControler.UIParameter orgParam = null)
        {
            base.OnClose(orgParam);

            // Unsubscribed before Terminate so the singleton keeps no handler pointing at this
            // closed popup.
            MerlinTowerAttachShowManager.Instance.onAttackShowBegin -= ShowRenderTexture;
            MerlinTowerAttachShowManager.Instance.StopAttackShowCoroutine();
            MerlinTowerAttachShowManager.Instance.Terminate();

            ShowReport();
        }

        public void OnCloseButtonClicked()
        {
            UIManager.inst.CloseTopPopup();
        }

        private void ShowRenderTexture()
        {
            tex.gameObject.SetActive(true);
        }

        private void ShowReport()
        {
            // Without report data, closing ends the flow with no report.
            if (_warReportData != null)
            {
                var parameter = new MerlinTowerWarReportPopup.Parameter();
                parameter.winWar = _isWin;
                parameter.mailData = _warReportData;
                parameter.isFightMonster = true;

                UIManager.inst.OpenPopup("MerlinTower/MerlinTowerWarReportPopup", parameter);
            }
        }
    }
}
