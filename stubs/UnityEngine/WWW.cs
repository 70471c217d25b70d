// Stand-in for the Unity engine: WWW and WWWForm. The request goes over HTTP (HttpClient) to the address given,
// in the background; a coroutine can yield the WWW until isDone. file:// addresses read the file.
// A failed request is logged (its address and error). texture is always null (no images here); assetBundle reads the downloaded bytes as in AssetBundle.CreateFromMemory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		// application/x-www-form-urlencoded, as Unity sends a form without files.
		internal byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in m_Fields)
				{
					if (sb.Length > 0)
						sb.Append('&');
					sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value ?? ""));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();

		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		readonly Task m_Task;
		byte[] m_Bytes;
		string m_Error;
		AssetBundle m_Bundle;
		readonly string m_Url;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			m_Url = url;
			byte[] post = form != null ? form.data : null;
			m_Task = Task.Run(() => Fetch(url, post));
		}

		async Task Fetch(string url, byte[] post)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					m_Bytes = File.ReadAllBytes(new Uri(url).LocalPath);
					return;
				}
				HttpRequestMessage req = new HttpRequestMessage(post != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (post != null)
				{
					req.Content = new ByteArrayContent(post);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				using (HttpResponseMessage res = await s_Client.SendAsync(req, m_Cancel.Token))
				{
					m_Bytes = await res.Content.ReadAsByteArrayAsync();
					if (!res.IsSuccessStatusCode)
						m_Error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_Error = e is OperationCanceledException ? "aborted" : e.Message;
				m_Bytes = null;
			}
			if (m_Error != null)
				Debug.LogWarning("WWW " + (post != null ? "POST " : "GET ") + url + ": " + m_Error);	// 실패한 요청은 로그에 남긴다
		}

		public bool isDone { get { return m_Task.IsCompleted; } }

		// 끝나기 전에는 null (Unity 와 같이).
		public string error { get { return isDone ? m_Error : null; } }

		public byte[] bytes { get { return isDone && m_Bytes != null ? m_Bytes : new byte[0]; } }

		public string text
		{
			get
			{
				using (StreamReader r = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
					return r.ReadToEnd();
			}
		}

		public Texture2D texture { get { return null; } }

		public AssetBundle assetBundle
		{
			get
			{
				if (m_Bundle == null && isDone && m_Error == null)
					m_Bundle = new AssetBundle(bytes) { m_Name = System.IO.Path.GetFileNameWithoutExtension(new Uri(m_Url).AbsolutePath) };
				return m_Bundle;
			}
		}

		public void Dispose() { m_Cancel.Cancel(); }
	}
}
