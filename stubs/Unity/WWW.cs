// Stand-in for Unity's WWW and WWWForm: real HTTP (GET, or POST of the form as application/x-www-form-urlencoded).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data { get { return new FormUrlEncodedContent(fields).ReadAsByteArrayAsync().Result; } }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool done;
		byte[] body = new byte[0];
		string failure;
		Texture2D tex;

		public string url { get; private set; }
		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			HttpRequestMessage req;
			try
			{
				req = form == null ? new HttpRequestMessage(HttpMethod.Get, url)
					: new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.fields) };
			}
			catch (Exception e) { failure = e.Message; done = true; return; }
			req.Headers.ConnectionClose = true; // no reuse of a kept-alive connection the server may be closing
			client.SendAsync(req).ContinueWith(t =>
			{
				try
				{
					HttpResponseMessage r = t.Result;
					body = r.Content.ReadAsByteArrayAsync().Result;
					if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
				catch (Exception e) { failure = (e.InnerException ?? e).Message; }
				done = true;
			});
		}

		public bool isDone { get { return done; } }
		public string error { get { return done ? failure : null; } }
		public byte[] bytes { get { return body; } }
		public string text { get { return done ? Encoding.UTF8.GetString(body) : ""; } }
		public Texture2D texture
		{
			get
			{
				if (tex == null)
				{
					tex = new Texture2D(2, 2);
					if (done) tex.LoadImage(body);
				}
				return tex;
			}
		}
		/// <summary>
		/// Does nothing here, so a running request keeps going; Unity's Dispose stops the download
		/// and frees it.
		/// </summary>
		public void Dispose() { }
	}
}
