/*
 * Maps two-letter country codes, passed in from the marketplace value of store responses, to
 * three-letter currency codes used in receipt parameters and analytics. A single static table
 * answers every lookup, and unknown codes fall back to the input, so callers always get a string
 * back.
 */
using UnityEngine;
using System.Collections.Generic;
public class GlobalizationCodeConverter {
    /// <summary>
    /// Keys are upper case and compared case-sensitively by the default comparer, so "us" does not
    /// match "US". Several countries share one currency; for example DE, FR and IT all map to EUR.
    /// The field is protected, so a subclass can read or extend it, and the table is shared by
    /// every caller.
    /// </summary>
    protected static Dictionary<string , string> _countryCodeToCurrencyCode = new Dictionary<string, string>() {
        { "SA" , "SAR" } ,
        { "BG" , "BGN" } , 
        { "ES" , "EUR" } , 
        { "TW" , "TWD" } , 
        { "CZ" , "CZK" } , 
        { "DK" , "DKK" } , 
        { "DE" , "EUR" } , 
        { "GR" , "EUR" } , 
        { "US" , "USD" } , 
        { "FI" , "EUR" } , 
        { "FR" , "EUR" } , 
        { "IL" , "ILS" } , 
        { "HU" , "HUF" } , 
        { "IS" , "ISK" } , 
        { "IT" , "EUR" } , 
        { "JP" , "JPY" } , 
        { "KR" , "KRW" } , 
        { "NL" , "EUR" } , 
        { "NO" , "NOK" } , 
        { "PL" , "PLN" } , 
        { "BR" , "BRL" } , 
        { "CH" , "CHF" } , 
        { "RO" , "RON" } , 
        { "RU" , "RUB" } , 
        { "HR" , "HRK" } , 
        { "SK" , "EUR" } , 
        { "AL" , "ALL" } , 
        { "SE" , "SEK" } , 
        { "TH" , "THB" } , 
        { "TR" , "TRY" } , 
        { "PK" , "PKR" } , 
        { "ID" , "IDR" } , 
        { "UA" , "UAH" } , 
        { "BY" , "BYR" } , 
        { "SI" , "EUR" } , 
        { "EE" , "EUR" } , 
        { "LV" , "EUR" } , 
        { "LT" , "LTL" } , 
        { "TJ" , "TJS" } , 
        { "IR" , "IRR" } , 
        { "VN" , "VND" } , 
        { "AM" , "AMD" } , 
        { "AZ" , "AZN" } , 
        { "MK" , "MKD" } , 
        { "ZA" , "ZAR" } , 
        { "GE" , "GEL" } , 
        { "FO" , "DKK" } , 
        { "IN" , "INR" } , 
        { "MT" , "EUR" } , 
        { "KE" , "KES" } , 
        { "UZ" , "UZS" } , 
        { "CN" , "CNY" } , 
        { "GB" , "GBP" } , 
        { "KH" , "KHR" } , 
        { "LA" , "LAK" } , 
        { "LK" , "LKR" } , 
        { "ET" , "ETB" } , 
        { "NP" , "NPR" } , 
        { "AF" , "AFN" } , 
        { "PH" , "PHP" } , 
        { "NG" , "NGN" } , 
        { "GL" , "DKK" } , 
        { "RW" , "RWF" } , 
        { "IQ" , "IQD" } , 
        { "MX" , "MXN" } , 
        { "BE" , "EUR" } , 
        { "PT" , "EUR" } , 
        { "IE" , "EUR" } , 
        { "BD" , "BDT" } , 
        { "EG" , "EGP" } , 
        { "HK" , "HKD" } , 
        { "AT" , "EUR" } , 
        { "AU" , "AUD" } , 
        { "CA" , "CAD" } , 
        { "LY" , "LYD" } , 
        { "SG" , "SGD" } , 
        { "LU" , "EUR" } , 
        { "GT" , "GTQ" } , 
        { "BA" , "BAM" } , 
        { "DZ" , "DZD" } , 
        { "MO" , "MOP" } , 
        { "LI" , "CHF" } , 
        { "NZ" , "NZD" } , 
        { "CR" , "CRC" } , 
        { "MA" , "MAD" } , 
        { "PA" , "PAB" } , 
        { "MC" , "EUR" } , 
        { "TN" , "TND" } , 
        { "DO" , "DOP" } , 
        { "OM" , "OMR" } , 
        { "JM" , "JMD" } , 
        { "VE" , "VEF" } , 
        { "YE" , "YER" } , 
        { "CO" , "COP" } , 
        { "RS" , "RSD" } , 
        { "SY" , "SYP" } , 
        { "BZ" , "BZD" } , 
        { "PE" , "PEN" } , 
        { "JO" , "JOD" } , 
        { "TT" , "TTD" } , 
        { "AR" , "ARS" } , 
        { "ME" , "EUR" } , 
        { "LB" , "LBP" } , 
        { "ZW" , "USD" } , 
        { "EC" , "USD" } , 
        { "KW" , "KWD" } , 
        { "CL" , "CLP" } , 
        { "AE" , "AED" } , 
        { "UY" , "UYU" } , 
        { "BH" , "BHD" } , 
        { "PY" , "PYG" } , 
        { "QA" , "QAR" } , 
        { "BO" , "BOB" } , 
        { "SV" , "USD" } , 
        { "HN" , "HNL" } , 
        { "NI" , "NIO" } , 
        { "PR" , "USD" }
    };

    /// <summary>
    /// Returns the mapped code when present; for example "JP" gives "JPY". An unmapped code such as
    /// "XX" logs an error through D.error and is returned unchanged, so the caller stores "XX" as
    /// its currency code instead of failing the purchase or the analytics event.
    /// </summary>
    public static string CountryCodeToCurrencyCode(string CountryCode) {
        if (_countryCodeToCurrencyCode.ContainsKey(CountryCode)) {
            return _countryCodeToCurrencyCode[CountryCode];
        }
        D.error(string.Format("can not map currency code for {0}",CountryCode));
        return CountryCode;
    }
}
