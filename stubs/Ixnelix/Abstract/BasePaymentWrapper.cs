// Stand-in for the publisher SDK's base of the store payment wrappers: the calls the game's
// wrappers implement for their store.
namespace Ixnelix.Abstract
{
	public abstract class BasePaymentWrapper
	{
		public abstract void SetGameObject(string gameObjectName);

		public abstract bool CanMakePurchases();

		public abstract void StartHelper();

		public abstract void Buy(string productId, string throughCargo);

		public abstract void Buy(string productId, string serverId, string throughCargo);

		public abstract bool CanCheckSubs();

		public abstract bool GetSubsRenewing(string productId);

		public abstract void RestoreIAPCompletedTransactions();

		public abstract void SetCurrencyWhitelist(string whitelist);

		/// <summary>
		/// Keeps a helper object of the wrapper alive across scene loads.
		/// </summary>
		protected static void DontDestroyOnLoad(UnityEngine.Object target)
		{
			UnityEngine.Object.DontDestroyOnLoad(target);
		}
	}
}
