// Stand-in for Unity's WWW and WWWForm: a real HTTP request (or a local file read for file:// and
// plain paths) made on a worker thread; isDone turns true when it has ended.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		volatile bool m_Done;
		byte[] m_Bytes;
		string m_Error;

		public WWW(string url) : this(url, (byte[])null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			ThreadPool.QueueUserWorkItem(_ => Fetch(postData, headers));
		}

		public string url { get; private set; }

		public bool isDone
		{
			get { return m_Done; }
		}

		public override bool keepWaiting
		{
			get { return !m_Done; }
		}

		public string error
		{
			get { return m_Done ? m_Error : null; }
		}

		public byte[] bytes
		{
			get { return m_Done && m_Bytes != null ? m_Bytes : new byte[0]; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		/// <summary>A blank texture when the reply came; the stand-in decodes no image.</summary>
		public Texture2D texture
		{
			get { return m_Done && m_Error == null ? new Texture2D() : null; }
		}

		void Fetch(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.Ordinal))
					m_Bytes = File.ReadAllBytes(new Uri(url).LocalPath);
				else if (!url.Contains("://"))
					m_Bytes = File.ReadAllBytes(url);
				else
					m_Bytes = Request(postData, headers);
			}
			catch (WebException e)
			{
				HttpWebResponse response = e.Response as HttpWebResponse;
				m_Error = response != null ? (int)response.StatusCode + " " + response.StatusDescription : e.Message;
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
			m_Done = true;
		}

		byte[] Request(byte[] postData, Dictionary<string, string> headers)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = postData == null ? "GET" : "POST";
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> h in headers)
				{
					if (h.Key == "Content-Type")
						request.ContentType = h.Value;
					else
						request.Headers[h.Key] = h.Value;
				}
			}
			if (postData != null)
			{
				request.ContentLength = postData.Length;
				using (Stream s = request.GetRequestStream())
					s.Write(postData, 0, postData.Length);
			}
			using (WebResponse response = request.GetResponse())
			using (Stream s = response.GetResponseStream())
			using (MemoryStream m = new MemoryStream())
			{
				s.CopyTo(m);
				return m.ToArray();
			}
		}

		/// <summary>
		/// Does nothing in this stub, unlike Unity, where Dispose stops a request that is still
		/// running. Here the worker thread keeps fetching and still sets the bytes or the error
		/// when it ends.
		/// </summary>
		public void Dispose()
		{
		}
	}

	public class WWWForm
	{
		readonly StringBuilder m_Body = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (m_Body.Length > 0)
				m_Body.Append('&');
			m_Body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}

		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(m_Body.ToString()); }
		}

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}
}
