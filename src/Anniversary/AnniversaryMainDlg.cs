using UI;

namespace Anniversary
{
	/// <summary>
	/// The anniversary event screen, opened on one of its tabs (Parameter.catalogType: the
	/// tournament or the packages).
	/// </summary>
	public class AnniversaryMainDlg : Dialog
	{
		public class Parameter : Dialog.DialogParameter
		{
			public AnniversaryCatalog.CatalogType catalogType;
		}

		private AnniversaryCatalog.CatalogType _catalogType;

		public override void OnOpen(UIControler.UIParameter orgParam)
		{
			base.OnOpen(orgParam);
			Parameter param = orgParam as Parameter;
			_catalogType = param != null ? param.catalogType : AnniversaryCatalog.CatalogType.TOURNAMENT;
		}
	}
}
