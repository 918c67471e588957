// The engine's plain stand-in (UnityEngine): WWW and WWWForm, real HTTP with System.Net on a pool thread (yield return www waits for it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public class WWW
	{
		volatile bool done;
		byte[] m_bytes = new byte[0];
		string m_error;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			// A thread of its own: Mono's synchronous HttpWebRequest needs free pool threads to finish.
			Thread thread = new Thread(delegate() { Run(url, postData, headers); });
			thread.IsBackground = true;
			thread.Start();
		}

		void Run(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
				req.Method = postData != null ? "POST" : "GET";
				if (postData != null) req.ContentType = "application/x-www-form-urlencoded";
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers)
						if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) req.ContentType = h.Value;
						else req.Headers[h.Key] = h.Value;
				if (postData != null)
				{
					req.ContentLength = postData.Length;
					using (Stream s = req.GetRequestStream()) s.Write(postData, 0, postData.Length);
				}
				using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse()) Read(resp);
			}
			catch (WebException e)
			{
				HttpWebResponse resp = e.Response as HttpWebResponse;
				if (resp != null) { using (resp) Read(resp); m_error = (int)resp.StatusCode + " " + resp.StatusDescription; }
				else m_error = e.Message;
			}
			catch (Exception e) { m_error = e.Message; }
			finally { done = true; }
		}

		void Read(HttpWebResponse resp)
		{
			using (Stream s = resp.GetResponseStream())
			using (MemoryStream m = new MemoryStream())
			{
				s.CopyTo(m);
				m_bytes = m.ToArray();
			}
		}

		public bool isDone { get { return done; } }
		// Until the request is done, Unity gives no error and empty data.
		public string error { get { return done ? m_error : null; } }
		public byte[] bytes { get { return done ? m_bytes : new byte[0]; } }
		public string text { get { return new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true).ReadToEnd(); } }
	}

	public class WWWForm
	{
		StringBuilder body = new StringBuilder();
		public Dictionary<string, string> headers = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

		public void AddField(string fieldName, string value)
		{
			if (body.Length > 0) body.Append('&');
			body.Append(Escape(fieldName)).Append('=').Append(Escape(value ?? ""));
		}
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }

		static string Escape(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
	}
}
