// Stands in for UnityEngine.WWW: file:// and plain paths read the file; http(s) is a real HttpClient request.
// The request completes in the constructor, so isDone is true at once (code that busy-waits on it goes on).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient() { Timeout = TimeSpan.FromSeconds(30) };

		readonly string m_Url;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Texture2D m_Texture;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				Request(url, postData, headers);
			}
			else
			{
				ReadFile(url);
			}
		}

		void ReadFile(string url)
		{
			string path = url;
			if (path.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
			{
				path = path.Substring(5);
				if (path.StartsWith("/"))
				{
					path = "/" + path.TrimStart('/');
				}
			}
			path = Uri.UnescapeDataString(path);
			if (File.Exists(path))
			{
				m_Bytes = File.ReadAllBytes(path);
			}
			else
			{
				m_Error = "Couldn't open file " + path;
			}
		}

		void Request(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
						{
							request.Content.Headers.Remove(h.Key);
							request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
						else
						{
							request.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
				}
				using (HttpResponseMessage response = client.Send(request))
				{
					using (MemoryStream ms = new MemoryStream())
					{
						response.Content.ReadAsStream().CopyTo(ms);
						m_Bytes = ms.ToArray();
					}
					if (!response.IsSuccessStatusCode)
					{
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				Exception inner = e.InnerException ?? e;
				m_Error = inner.Message;
			}
		}

		public bool isDone { get { return true; } }
		public string error { get { return m_Error; } }
		public byte[] bytes { get { return m_Bytes; } }

		// UTF-8, without a leading byte order mark.
		public string text
		{
			get
			{
				string s = System.Text.Encoding.UTF8.GetString(m_Bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		// Images are not decoded: a blank texture keeping the loaded bytes (Unity gives a texture even when the load failed).
		public Texture2D texture
		{
			get
			{
				if ((object)m_Texture == null)
				{
					m_Texture = new Texture2D(8, 8);
					m_Texture.name = Path.GetFileNameWithoutExtension(m_Url);
					if (m_Error == null && m_Bytes.Length > 0)
					{
						m_Texture.m_Encoded = m_Bytes;
					}
				}
				return m_Texture;
			}
		}

		/// <summary>
		/// An empty body: Unity's Dispose aborts a download that is still running and frees it, but
		/// here no download is ever still running.
		/// </summary>
		public void Dispose()
		{
		}

	}
}
