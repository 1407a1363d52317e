/*
 * Serializable value objects for item, inbox and error records. BaseVo holds the shared item
 * fields, InboxVo adds purchase details and ItemVo adds subscription terms. Each ToString writes a
 * bracketed type tag and then name: value pairs separated by spaces, for logging. The subclasses
 * list the base fields themselves instead of calling the base ToString.
 */
using System;
using System.Text;

namespace SamsungIap.Model
{
	[Serializable]
	public class BaseVo 
	{
		public string mItemId;
		public string mItemName;
		/// <summary>
		/// The price is kept both as a number and as a ready-made display string.
		/// </summary>
		public double mItemPrice;
		public string mItemPriceString;
		public string mCurrencyUnit;
		public string mCurrencyCode;
		public string mItemDesc;
		public string mItemImageUrl;
		public string mItemDownloadUrl;

		/// <summary>
		/// Example: mItemId a1 with every other field null gives "[BaseVo] mItemId: a1 mItemName:
		/// ...", because concatenation writes null as an empty string.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("[BaseVo] ");
			sb.Append ("mItemId: " + mItemId + " ");
			sb.Append ("mItemName: " + mItemName + " ");
			sb.Append ("mItemPrice: " + mItemPrice + " ");
			sb.Append ("mItemPriceString: " + mItemPriceString + " ");
			sb.Append ("mCurrencyUnit: " + mCurrencyUnit + " ");
			sb.Append ("mCurrencyCode: " + mCurrencyCode + " ");
			sb.Append ("mItemDesc: " + mItemDesc + " ");
			sb.Append ("mItemImageUrl: " + mItemImageUrl + " ");
			sb.Append ("mItemDownloadUrl: " + mItemDownloadUrl + " ");
			return sb.ToString ();
		}
	} // End of BaseVo

	[Serializable]
	public class ErrorVo
	{
		/// <summary>
		/// A numeric code paired with a message and an extra text field.
		/// </summary>
		public int mErrorCode;
		public string mErrorString;
		public string mExtraString;

		public override string ToString() {
			StringBuilder sb = new StringBuilder("[ErrorVo] ");
			sb.Append ("mErrorCode: " + mErrorCode + " ");
			sb.Append ("mErrorString: " + mErrorString + " ");
			sb.Append ("mExtraString: " + mExtraString + " ");
			return sb.ToString ();
		}	
	} // End of ErrorVo

	/// <summary>
	/// Inbox of all account in current device
	/// </summary>
	[Serializable]
	public class InboxVo : BaseVo 
	{
		public string mType;
		public string mPaymentId;
		public string mPurchaseId;
		public string mPurchaseDate;
		public string mSubscriptionEndDate;
		public string mJsonString;

		/// <summary>
		/// Repeats the base fields, then appends the type, payment, purchase and date fields and
		/// the raw JSON.
		/// </summary>
		public override string ToString() {
			StringBuilder sb = new StringBuilder("[InboxVo] ");
			sb.Append ("mItemId: " + mItemId + " ");
			sb.Append ("mItemName: " + mItemName + " ");
			sb.Append ("mItemPrice: " + mItemPrice + " ");
			sb.Append ("mItemPriceString: " + mItemPriceString + " ");
			sb.Append ("mCurrencyUnit: " + mCurrencyUnit + " ");
			sb.Append ("mCurrencyCode: " + mCurrencyCode + " ");
			sb.Append ("mItemDesc: " + mItemDesc + " ");
			sb.Append ("mItemImageUrl: " + mItemImageUrl + " ");
			sb.Append ("mItemDownloadUrl: " + mItemDownloadUrl + " ");
			sb.Append ("mType: " + mType + " ");
			sb.Append ("mPaymentId: " + mPaymentId + " ");
			sb.Append ("mPurchaseId: " + mPurchaseId + " ");
			sb.Append ("mPurchaseDate: " + mPurchaseDate + " ");
			sb.Append ("mJsonString: " + mJsonString + " ");
			return sb.ToString ();
		}	
	} // End of InboxVo

	/// <summary>
	/// Item registered in SDA
	/// </summary>
	[Serializable]
	public class ItemVo : BaseVo 
	{
		public string mType;
		public string mSubscriptionDurationUnit;
		/// <summary>
		/// The duration multiplier is stored as a string, not a number.
		/// </summary>
		public string mSubscriptionDurationMultiplier;
		public string mJsonString;

		public override string ToString() {
			StringBuilder sb = new StringBuilder("[ItemVo] ");
			sb.Append ("mItemId: " + mItemId + " ");
			sb.Append ("mItemName: " + mItemName + " ");
			sb.Append ("mItemPrice: " + mItemPrice + " ");
			sb.Append ("mItemPriceString: " + mItemPriceString + " ");
			sb.Append ("mCurrencyUnit: " + mCurrencyUnit + " ");
			sb.Append ("mCurrencyCode: " + mCurrencyCode + " ");
			sb.Append ("mItemDesc: " + mItemDesc + " ");
			sb.Append ("mItemImageUrl: " + mItemImageUrl + " ");
			sb.Append ("mItemDownloadUrl: " + mItemDownloadUrl + " ");
			sb.Append ("mType: " + mType + " ");
			sb.Append ("mSubscriptionDurationUnit: " + mSubscriptionDurationUnit + " ");
			sb.Append ("mSubscriptionDurationMultiplier: " + mSubscriptionDurationMultiplier + " ");
			sb.Append ("mJsonString: " + mJsonString + " ");
			return sb.ToString ();
		}	
	} // End of ItemVo
}// End of SamsungIap.Model
