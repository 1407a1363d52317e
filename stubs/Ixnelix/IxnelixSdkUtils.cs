// Stand-in for the publisher SDK's device information: this machine's OS version, time zone and
// language; the phone identifiers (IMEI, Android id, IDFA/IDFV, advertising id) do not exist here
// and come back empty.
using System;
using System.Globalization;
using Ixnelix.Internal;

namespace Ixnelix
{
	public class IxnelixSdkUtils
	{
		public interface IDelegate
		{
			void OnIxnelixSdkUtilsGetGaidCallback(string gaid);
		}

		static IxnelixSdkUtils _instance;
		IDelegate _delegate;

		public static IxnelixSdkUtils Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new IxnelixSdkUtils();
				}
				return _instance;
			}
		}

		public void SetDelegate(IDelegate utilsDelegate)
		{
			_delegate = utilsDelegate;
		}

		/// <summary>
		/// Answers a frame later, as the device does; there is no advertising id on this machine.
		/// </summary>
		public void GetGAID()
		{
			IxnelixCallbackRunner.Post(delegate
			{
				if (_delegate != null)
				{
					_delegate.OnIxnelixSdkUtilsGetGaidCallback(string.Empty);
				}
			});
		}

		public string GetOsVersion()
		{
			return Environment.OSVersion.Version.ToString();
		}

		public string GetCurrentTimeZone()
		{
			return TimeZoneInfo.Local.Id;
		}

		/// <summary>
		/// In the device's form, e.g. "en_US"; empty when the machine has no culture set.
		/// </summary>
		public string GetLanguage()
		{
			return CultureInfo.CurrentCulture.Name.Replace('-', '_');
		}

		/// <summary>
		/// The device's region as a two-letter code, e.g. "US"; empty when the machine has no region.
		/// </summary>
		public string GetCountry()
		{
			return CultureInfo.CurrentCulture.Name.Length == 0 ? string.Empty : new RegionInfo(CultureInfo.CurrentCulture.Name).TwoLetterISORegionName;
		}

		public string GetAndroidIMEI()
		{
			return string.Empty;
		}

		public string GetAndroidID()
		{
			return string.Empty;
		}

		public string GetIDFA()
		{
			return string.Empty;
		}

		public string GetIDFV()
		{
			return string.Empty;
		}
	}
}
