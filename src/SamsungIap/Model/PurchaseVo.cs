/*
 * Holds one purchase reported by the store plugin, deserialized by JsonFx in the payment callback.
 * Its item fields come from the base class, and its payment and purchase ids go into the order
 * sent for confirmation.
 */
using System;
using System.Text;

namespace SamsungIap.Model
{	
	[Serializable]
	public class PurchaseVo : BaseVo
	{
		public string mPaymentId;
		public string mPurchaseId;
		public string mPurchaseDate;
		public string mVerifyUrl;
		public string mJsonString;
		
		public PurchaseVo ()
		{
		}
		
		public override string ToString ()
		{
			StringBuilder sb = new StringBuilder ("[PurchaseVo] ");
			sb.Append ("mItemId: " + mItemId + " ");
			sb.Append ("mItemName: " + mItemName + " ");
			sb.Append ("mItemPrice: " + mItemPrice + " ");
			sb.Append ("mItemPriceString: " + mItemPriceString + " ");
			sb.Append ("mCurrencyUnit: " + mCurrencyUnit + " ");
			sb.Append ("mCurrencyCode: " + mCurrencyCode + " ");
			sb.Append ("mItemDesc: " + mItemDesc + " ");
			sb.Append ("mItemImageUrl: " + mItemImageUrl + " ");
			sb.Append ("mItemDownloadUrl: " + mItemDownloadUrl + " ");
			
			// Purchase-specific fields follow the inherited item fields; null values print as
			// empty text.
			sb.Append ("mPaymentId: " + mPaymentId + " ");
			sb.Append ("mPurchaseId: " + mPurchaseId + " ");
			sb.Append ("mPurchaseDate: " + mPurchaseDate + " ");
			sb.Append ("mVerifyUrl: " + mVerifyUrl + " ");
			sb.Append ("mJsonString: " + mJsonString + " ");
			return sb.ToString ();
		}
		
	}			
}
