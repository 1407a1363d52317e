/*
 * Shows the player's own gathering at the tower mine: mine level in the title, amount gathered so
 * far, rate per hour, troop count, the march's troops with its dragon, and the time left. OnShow
 * takes the mine data from its parameter, fills the panel once and subscribes OnSecond to the
 * Oscillator's per-second event. OnSecond redraws the gathered amount and time left until OnHide
 * unsubscribes. Rate and total come from the current tower's main info in MerlinTowerPayload. The
 * dialog closes itself when the mine is not the player's or the time runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI;
using DB;
using Hashtable = System.Collections.Hashtable;
using I2.Loc;
using Object = UnityEngine.Object;

namespace MerlinTower
{
    public class MerlinTowerResourceInfoDlg : Dialog
    {
        public class Parameter : DialogParameter
        {
            public MerlinMineData mineData;
        }

        protected class Data
        {
            public MerlinMineData mineData;
            public MarchData marchData;
        }

        /// <summary>
        /// Serialized group of the labels and the embedded march-detail popup, wired in the
        /// inspector.
        /// </summary>
        [System.Serializable]
        protected class Panel
        {
            public UILabel title;
            public UILabel gatherdCount;
            public UILabel gatherSpeed;
            public UILabel troopCount;
            public UILabel getherTime;
            public MerlinMarchDetailPopup marchDetail;
        }

        [SerializeField] private Panel panel;

        private Data _data = new Data();

        public override void OnShow(UIControler.UIParameter orgParam = null)
        {
            base.OnShow(orgParam);
            var parameter = orgParam as Parameter;
            if (parameter != null)
            {
                _data.mineData = parameter.mineData;
                RefreshPanel();
            }

            // Subscribed even without a parameter; OnSecond then does nothing while mineData is
            // null.
            Oscillator.Instance.secondEvent += OnSecond;
        }

        public override void OnHide(UIControler.UIParameter orgParam = null)
        {
            base.OnHide(orgParam);
            // Skips unsubscribing when the Oscillator reports it is not available.
            if (Oscillator.IsAvailable)
                Oscillator.Instance.secondEvent -= OnSecond;
        }

        public void RefreshPanel()
        {
            var mainInfo = MerlinTowerPayload.Instance.UserData.CurrentTowerMainInfo;
            var mineLv = 0;
            if (mainInfo != null)
                mineLv = mainInfo.MineLevel;

            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("0", mineLv.ToString());
            // The mine level fills placeholder 0 of the localized title, or 0 when there is no
            // main info.
            panel.title.text = ScriptLocalization.GetWithPara("tower_enter_mines_button", dict, true);

            // A missing mine, or one owned by another uid, closes the dialog before any other
            // field is filled.
            if (_data.mineData == null || _data.mineData.uid != PlayerData.inst.uid)
            {
                UIManager.inst.CloseDlg();
                return;
            }


            var speed = GetGatherSpeed();
            // The rate is multiplied by 3600 for the per-hour label; for example, a speed of 2
            // formats 7200 as the hourly figure.
            panel.gatherSpeed.text = string.Format("{0}/h", Utils.FormatThousands((speed*3600).ToString()));
            
            var troopCount = GetTotalTroopCount(_data.mineData.troops);
            panel.troopCount.text = troopCount.ToString();

            // Opens the embedded popup on each refresh with the mine's troops table; the dragon is
            // shown when the payload says the gather uses one.
            panel.marchDetail.Open(new MerlinMarchDetailPopup.Parameter()
            {
                troops = _data.mineData.troops,
                withDragon = MerlinTowerPayload.Instance.IsGatherWithDragon
            });

            RefreshGathered();
            RefreshLeftTime();

        }

        private void RefreshGathered()
        {
            var mainInfo = MerlinTowerPayload.Instance.UserData.CurrentTowerMainInfo;

            if (mainInfo != null)
            {
                // The gathered amount grows linearly with elapsed time. With GratherTime 3600,
                // 1800 seconds left and speed 2, the total is 7200, 1800 seconds have passed and
                // the label shows 3600. The 1f makes the division floating-point so the fraction
                // is not truncated to 0.
                var leftTime = _data.mineData.end_time - NetServerTime.inst.ServerTimestamp;
                var progressedTime = mainInfo.GratherTime - leftTime;
                var totalResAmount = GetTotalResAmount();
                var amount = (int)(progressedTime * 1f / mainInfo.GratherTime * totalResAmount);

                panel.gatherdCount.text = Utils.FormatThousands(amount.ToString());
            }
            else
            {
                panel.gatherdCount.text = string.Empty;
            }
        }

        private void RefreshLeftTime()
        {
            // Clamped at 0 so an ended gather shows zero time; reaching 0 closes the dialog on
            // that tick.
            var leftTime = Mathf.Max(0,_data.mineData.end_time - NetServerTime.inst.ServerTimestamp);
            panel.getherTime.text = Utils.FormatTime(leftTime, false, false, true);
            if (leftTime == 0)
            {
                UIManager.inst.CloseDlg();
            }
        }

        public void OnSecond(int serverTime)
        {
            if (_data.mineData != null)
            {
                RefreshGathered();
                RefreshLeftTime();    
            }
        }

        public void OnBackButtonClick()
        {
            UIManager.inst.BackToPreDlg();
        }

        public void OnCloseButtonClick()
        {
            UIManager.inst.CloseDlg();
        }

        private float GetGatherSpeed()
        {
            var mainInfo = MerlinTowerPayload.Instance.UserData.CurrentTowerMainInfo;
            if (mainInfo != null)
            {
                return mainInfo.Speed;
            }
            return 0;
        }

        private int GetTotalResAmount()
        {
            var mainInfo = MerlinTowerPayload.Instance.UserData.CurrentTowerMainInfo;
            if (mainInfo != null)
            {
                // Speed times GratherTime is the full yield of one gather, which is the 100% point
                // for RefreshGathered.
                return mainInfo.Speed * mainInfo.GratherTime;
            }
            return 0;
        }

        /// <summary>
        /// Sums the counts in the troops table; each value goes through Convert.ToInt32.
        /// </summary>
        private int GetTotalTroopCount(Hashtable ht)
        {
            var count = 0;
            var em = ht.Values.GetEnumerator();
            while (em.MoveNext())
            {
                count += Convert.ToInt32(em.Current);
            }

            return count;
        }

    }
}
