/*
 * Walks through the battle log one fight at a time. LoadPage fetches one server page, and UpdateUI
 * shows the current fight's time and result. The next and previous handlers move _entry within the
 * page and load the neighbouring page at either end. The page number and the fight list change
 * only when a reply succeeds.
 */
using System.Collections;
using UI;

namespace MerlinTower
{
    /// <summary>
    /// The Merlin tower's battle log ("MerlinTower/MerlinTowerWarLogPop"), a page of fights at a
    /// time from the server ("MagicTower:getBattleLog", our reading of the call); a fight of the
    /// page opens its report.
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

        public UILabel pageLabel;
        public UILabel entryLabel;
        public UIButton viewButton;

        private int _page;
        private int _pageCount;
        private int _entry;
        private ArrayList _logs = new ArrayList();

        public override void OnShow(UIControler.UIParameter orgParam)
        {
            base.OnShow(orgParam);
            Parameter param = orgParam as Parameter;
            LoadPage(param != null && param.PageIndex > 0 ? param.PageIndex : 1);
        }

        void LoadPage(int page)
        {
            Hashtable postData = new Hashtable();
            postData["page"] = page;
            RequestManager.inst.SendRequest("MagicTower:getBattleLog", postData, (ret, data) =>
            {
                Hashtable result = data as Hashtable;
                // After a failed reply the previous page stays shown. The this == null check skips
                // a popup destroyed while the request was pending, which Unity reports as null.
                if (!ret || result == null || this == null)
                    return;
                _page = page;
                // Every loaded page starts at its first fight, even when reached by stepping back,
                // so going back from the first fight of page 3 lands on the first fight of page 2.
                _entry = 0;
                _logs = result["logs"] as ArrayList ?? new ArrayList();
                DB.DatabaseTools.UpdateData(result, "page_count", ref _pageCount);
                UpdateUI();
            }, true);
        }

        Hashtable Entry
        {
            // Null past the end of the page, which covers an empty page.
            get { return _entry < _logs.Count ? _logs[_entry] as Hashtable : null; }
        }

        void UpdateUI()
        {
            // The total is shown as at least 1, so a log with no pages reads 1/1 rather than 1/0.
            pageLabel.text = string.Format("{0}/{1}", _page, System.Math.Max(1, _pageCount));
            Hashtable entry = Entry;
            viewButton.isEnabled = entry != null;
            if (entry == null)
            {
                entryLabel.text = Utils.XLAT("tower_battle_log_empty");
                return;
            }
            bool win = false;
            long time = 0;
            DB.DatabaseTools.UpdateData(entry, "win", ref win);
            DB.DatabaseTools.UpdateData(entry, "time", ref time);
            entryLabel.text = string.Format("{0} {1}", Utils.FormatTimeForMail(time), Utils.XLAT(win ? "alliance_battles_uppercase_victory" : "alliance_battles_uppercase_defeat"));
        }

        public void OnNextEntryClick()
        {
            // Moves within the page first. At the page's last fight it loads the next page if
            // there is one and returns, since UpdateUI runs in the reply. On the last page it
            // redraws the same fight.
            if (_entry + 1 < _logs.Count)
                _entry++;
            else if (_page < _pageCount)
            {
                LoadPage(_page + 1);
                return;
            }
            UpdateUI();
        }

        public void OnPreviousEntryClick()
        {
            if (_entry > 0)
                _entry--;
            else if (_page > 1)
            {
                LoadPage(_page - 1);
                return;
            }
            UpdateUI();
        }

        public void OnViewClick()
        {
            Hashtable entry = Entry;
            if (entry == null)
                return;
            MerlinTowerWarReportPopup.Parameter param = new MerlinTowerWarReportPopup.Parameter();
            DB.DatabaseTools.UpdateData(entry, "win", ref param.winWar);
            DB.DatabaseTools.UpdateData(entry, "is_monster", ref param.isFightMonster);
            param.mailData = entry["mail"] as Hashtable;
            UIManager.inst.OpenPopup("MerlinTower/MerlinTowerWarReportPopup", param);
        }

        public void OnCloseClick()
        {
            UIManager.inst.ClosePopup(ID);
        }
    }
}
