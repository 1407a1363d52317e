using System.Collections.Generic;
using UI;
using UnityEngine;

namespace Anniversary
{
	/// <summary>
	/// The anniversary event screen, opened on one of its tabs (Parameter.catalogType: the
	/// tournament or the packages). The tournament tab shows the tournament's dates and the time
	/// until it starts or ends; the packages tab shows the anniversary sale's packages still to be
	/// bought (read again from the server as the screen shows) and the event tokens held. A tap on a
	/// tab shows it.
	/// </summary>
	public class AnniversaryMainDlg : Dialog
	{
		public class Parameter : Dialog.DialogParameter
		{
			public AnniversaryCatalog.CatalogType catalogType;
		}

		public AnniversaryCatalog tournamentCatalog;
		public AnniversaryCatalog iapPackageCatalog;
		public GameObject tournamentPage;
		public GameObject iapPackagePage;
		public UILabel tournamentTime;
		public UILabel tournamentLeftTime;
		public UILabel propsCount;
		public UITable packageTable;
		public GameObject packageItemPrefab;

		private AnniversaryCatalog.CatalogType _catalogType;
		private List<AnniversaryIapSlot> _slots = new List<AnniversaryIapSlot>();

		public override void OnOpen(UIControler.UIParameter orgParam)
		{
			base.OnOpen(orgParam);
			Parameter param = orgParam as Parameter;
			_catalogType = param != null ? param.catalogType : AnniversaryCatalog.CatalogType.TOURNAMENT;
		}

		public override void OnShow(UIControler.UIParameter orgParam)
		{
			base.OnShow(orgParam);
			tournamentCatalog.OnCurrentCatalogClicked += OnCatalogClicked;
			iapPackageCatalog.OnCurrentCatalogClicked += OnCatalogClicked;
			AnniversaryIapPayload.Instance.OnAnnvIapDataUpdated += UpdatePackages;
			Oscillator.Instance.secondEvent += OnSecondEvent;
			ShowCatalog(_catalogType);
			UpdateTournament();
			UpdatePackages();
			AnniversaryIapPayload.Instance.RequestServerData(null);
		}

		public override void OnHide(UIControler.UIParameter orgParam)
		{
			base.OnHide(orgParam);
			tournamentCatalog.OnCurrentCatalogClicked -= OnCatalogClicked;
			iapPackageCatalog.OnCurrentCatalogClicked -= OnCatalogClicked;
			AnniversaryIapPayload.Instance.OnAnnvIapDataUpdated -= UpdatePackages;
			Oscillator.Instance.secondEvent -= OnSecondEvent;
			ClearPackages();
		}

		private void OnCatalogClicked(AnniversaryCatalog.CatalogType catalogType, int catalogIndex)
		{
			ShowCatalog(catalogType);
		}

		private void ShowCatalog(AnniversaryCatalog.CatalogType catalogType)
		{
			_catalogType = catalogType;
			bool tournament = catalogType != AnniversaryCatalog.CatalogType.IAP_PACKAGE;
			tournamentCatalog.SetData(Utils.XLAT("event_1_year_celebration_1_year_tournament_name"), AnniversaryCatalog.CatalogType.TOURNAMENT, 0, tournament, false);
			iapPackageCatalog.SetData(Utils.XLAT("event_1_year_celebration_iap_packages_name"), AnniversaryCatalog.CatalogType.IAP_PACKAGE, 1, !tournament, false);
			NGUITools.SetActive(tournamentPage, tournament);
			NGUITools.SetActive(iapPackagePage, !tournament);
		}

		private void OnSecondEvent(int time)
		{
			UpdateTournament();
		}

		private void UpdateTournament()
		{
			AnniversaryIapPayload payload = AnniversaryIapPayload.Instance;
			long now = NetServerTime.inst.ServerTimestamp;
			bool started = now >= payload.TournamentStartTime;
			long left = (started ? payload.EndTime : payload.TournamentStartTime) - now;
			tournamentTime.text = payload.FormatTimeStamp(payload.TournamentStartTime, payload.EndTime);
			tournamentLeftTime.text = left > 0 ? Utils.XLAT(started ? "event_finishes_num" : "event_starts_num", "1", Utils.FormatTime(left, true, true, true)) : string.Empty;
		}

		/// <summary>
		/// One slot for each package of the sale that can still be bought, by tab and order.
		/// </summary>
		private void UpdatePackages()
		{
			ClearPackages();
			foreach (AnniversaryIapMainInfo info in ConfigManager.inst.DB_AnniversaryIapMain.GetAnniversaryIapMainInfoList())
			{
				if (AnniversaryIapPayload.Instance.GetIapPackageRemained(info.internalId) == 0)
					continue;
				AnniversaryIapSlot slot = NGUITools.AddChild(packageTable.gameObject, packageItemPrefab).GetComponent<AnniversaryIapSlot>();
				slot.SetData(info);
				_slots.Add(slot);
			}
			packageTable.Reposition();
			propsCount.text = string.Format("{0}{1}", Utils.XLAT("iap_package_1_year_celebration_tokens_description"), AnniversaryIapPayload.Instance.PropsAmount);
		}

		private void ClearPackages()
		{
			foreach (AnniversaryIapSlot slot in _slots)
			{
				slot.ClearData();
				slot.transform.parent = null;
				Destroy(slot.gameObject);
			}
			_slots.Clear();
		}
	}
}
