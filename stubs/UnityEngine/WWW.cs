// Stand-in for the Unity engine: WWW (http(s) and file URLs fetched for real on a background task) and WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		readonly Task task;
		byte[] data;
		string err;

		public string url { get; private set; }

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, WWWForm form) : this(url, form.data) { }
		private WWW(string url, byte[] postData)
		{
			this.url = url;
			task = Task.Run(() => Fetch(postData));
		}

		async Task Fetch(byte[] post)
		{
			try
			{
				var uri = new Uri(url);
				if (uri.IsFile) { data = File.ReadAllBytes(uri.LocalPath); return; }
				HttpResponseMessage r;
				if (post == null) r = await client.GetAsync(uri);
				else
				{
					var content = new ByteArrayContent(post);
					content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					r = await client.PostAsync(uri, content);
				}
				data = await r.Content.ReadAsByteArrayAsync();
				if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e)
			{
				err = e is TaskCanceledException ? "Request timed out" : e.InnerException?.Message ?? e.Message;
				data = null;
			}
		}

		/// <summary>
		/// isDone and bytes are private in this stub, while Unity's WWW exposes both publicly.
		/// </summary>
		private bool isDone { get { return task.IsCompleted; } }
		public string error { get { return isDone ? err : null; } }
		private byte[] bytes { get { return isDone && data != null ? data : new byte[0]; } }
		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
		/// <summary>
		/// This stub only sets the texture's name from the URL's file name. Unity's
		/// LoadImageIntoTexture replaces the texture's contents with the downloaded image.
		/// </summary>
		public void LoadImageIntoTexture(Texture2D tex) { if (tex != null) tex.name = FileName(); }
		string FileName() { return Path.GetFileNameWithoutExtension(Uri.TryCreate(url, UriKind.Absolute, out Uri u) ? u.AbsolutePath : url); }

		/// <summary>For the frame loop: waits (a while at most) for the download, so that runs do not hang on timing.</summary>
		internal bool WaitDone()
		{
			if (!task.IsCompleted) task.Wait(TimeSpan.FromSeconds(20));
			return task.IsCompleted;
		}

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		/// <summary>The fields url-encoded ("a=1&amp;b=2").</summary>
		internal byte[] data
		{
			get
			{
				var sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in fields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(WWW.EscapeURL(f.Key)).Append('=').Append(WWW.EscapeURL(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}
}
