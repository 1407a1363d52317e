// Stand-in for the JWT library's JsonWebToken: decodes a JSON Web Token and, when asked, verifies its
// HS256 signature with the key and its "exp" claim. The claims come back as a Hashtable (objects as
// Hashtable, arrays as ArrayList, integers as long). A bad signature or an expired token throws.
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JWT
{
	public static class JsonWebToken
	{
		static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static object DecodeToObject(string token, string key, bool verify)
		{
			string[] parts = token.Split('.');
			if (parts.Length != 3)
			{
				throw new ArgumentException("Token must consist of 3 parts delimited by dot");
			}
			Hashtable header = (Hashtable)Parse(Base64UrlDecode(parts[0]));
			Hashtable claims = (Hashtable)Parse(Base64UrlDecode(parts[1]));

			if (verify)
			{
				string algorithm = header["alg"] as string;
				if (algorithm != "HS256")
				{
					throw new CryptographicException("Algorithm not supported: " + algorithm);
				}
				byte[] expected;
				using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
				{
					expected = hmac.ComputeHash(Encoding.UTF8.GetBytes(parts[0] + "." + parts[1]));
				}
				if (!SameBytes(expected, Base64UrlDecode(parts[2])))
				{
					throw new CryptographicException("Invalid signature");
				}
				if (claims["exp"] != null)
				{
					long exp = Convert.ToInt64(claims["exp"]);
					long now = (long)(DateTime.UtcNow - UnixEpoch).TotalSeconds;
					if (now >= exp)
					{
						throw new CryptographicException("Token has expired.");
					}
				}
			}
			return claims;
		}

		static byte[] Base64UrlDecode(string input)
		{
			string s = input.Replace('-', '+').Replace('_', '/');
			switch (s.Length % 4)
			{
				case 2:
					s += "==";
					break;
				case 3:
					s += "=";
					break;
			}
			return Convert.FromBase64String(s);
		}

		/// <summary>
		/// Compares every byte, so the time taken does not tell how much of a forged signature matched.
		/// </summary>
		static bool SameBytes(byte[] a, byte[] b)
		{
			if (a.Length != b.Length)
			{
				return false;
			}
			int diff = 0;
			for (int i = 0; i < a.Length; i++)
			{
				diff |= a[i] ^ b[i];
			}
			return diff == 0;
		}

		static object Parse(byte[] json)
		{
			using (JsonTextReader reader = new JsonTextReader(new StringReader(Encoding.UTF8.GetString(json))))
			{
				reader.DateParseHandling = DateParseHandling.None;
				return ToObject(JToken.ReadFrom(reader));
			}
		}

		static object ToObject(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					Hashtable table = new Hashtable();
					foreach (JProperty property in ((JObject)token).Properties())
					{
						table[property.Name] = ToObject(property.Value);
					}
					return table;
				case JTokenType.Array:
					ArrayList list = new ArrayList();
					foreach (JToken item in (JArray)token)
					{
						list.Add(ToObject(item));
					}
					return list;
				default:
					return ((JValue)token).Value;
			}
		}
	}
}
