// Stand-in for the publisher SDK's payment module: there is no store here, nothing is bought; it
// keeps the currency whitelist the game sets (null: every currency).
namespace Ixnelix
{
	public class IxnelixPayment
	{
		static IxnelixPayment _instance;
		string _currencyWhitelist;

		public static IxnelixPayment Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new IxnelixPayment();
				}
				return _instance;
			}
		}

		public void SetCurrencyWhitelist(string whitelist)
		{
			_currencyWhitelist = whitelist;
		}

		/// <summary>
		/// Asks the store to deliver again the purchases it completed; no store here, so there is
		/// never anything to restore.
		/// </summary>
		public void RestoreIAPCompletedTransactions()
		{
			UnityEngine.Debug.Log("[IxnelixPayment] restore: no completed purchases");
		}
	}
}
