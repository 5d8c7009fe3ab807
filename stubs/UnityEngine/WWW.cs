// Stand-in for the Unity engine: WWW, a web request over .NET's HttpClient (file:// URLs read the
// local file). The request runs in the background; isDone turns true when it has finished, and a
// coroutine that yields the WWW waits for that. error is set when the request fails.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		private readonly string m_Url;
		private readonly object m_Lock = new object();
		private volatile bool m_IsDone;
		private byte[] m_Bytes;
		private string m_Error;
		private Texture2D m_Texture;
		private Task m_Task;

		public WWW(string url)
		{
			m_Url = url;
			Begin(null, null);
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			Begin(postData ?? new byte[0], headers);
		}

		public string url { get { return m_Url; } }
		// A poll while the request runs waits up to one frame of real time, as a device's frame would last.
		public bool isDone { get { if (!m_IsDone && m_Task != null) ((IAsyncResult)m_Task).AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(Time.FrameSeconds)); return m_IsDone; } }

		public string error
		{
			get { lock (m_Lock) { return m_IsDone ? m_Error : null; } }
		}

		public byte[] bytes
		{
			get { lock (m_Lock) { return m_IsDone ? (m_Bytes ?? new byte[0]) : new byte[0]; } }
		}

		// A texture sized from the downloaded image (a small blank one when the data is no image).
		public Texture2D texture
		{
			get
			{
				if (m_Texture == null)
				{
					Texture2D tex = new Texture2D(2, 2);
					if (m_IsDone)
					{
						tex.LoadImage(bytes);
					}
					tex.name = m_Url;
					if (!m_IsDone)
					{
						return tex;
					}
					m_Texture = tex;
				}
				return m_Texture;
			}
		}

		public void Dispose()
		{
		}

		public static string EscapeURL(string s)
		{
			return s == null ? null : WebUtility.UrlEncode(s);
		}

		private void Begin(byte[] postData, Dictionary<string, string> headers)
		{
			m_Task = Task.Run(() => Run(postData, headers));
		}

		private async Task Run(byte[] postData, Dictionary<string, string> headers)
		{
			byte[] body = null;
			string err = null;
			try
			{
				Uri uri;
				if (string.IsNullOrEmpty(m_Url) || !Uri.TryCreate(m_Url, UriKind.Absolute, out uri))
				{
					err = "malformed URL";
				}
				else if (uri.IsFile)
				{
					body = File.ReadAllBytes(uri.LocalPath);
				}
				else
				{
					using (HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri))
					{
						string contentType = "application/x-www-form-urlencoded";
						if (headers != null)
						{
							foreach (KeyValuePair<string, string> h in headers)
							{
								if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
								{
									contentType = h.Value;
								}
								else
								{
									request.Headers.TryAddWithoutValidation(h.Key, h.Value);
								}
							}
						}
						if (postData != null)
						{
							request.Content = new ByteArrayContent(postData);
							request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
						}
						using (HttpResponseMessage response = await s_Client.SendAsync(request).ConfigureAwait(false))
						{
							body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
							if (!response.IsSuccessStatusCode)
							{
								err = (int)response.StatusCode + " " + response.ReasonPhrase;
							}
						}
					}
				}
			}
			catch (HttpRequestException e)
			{
				err = "Couldn't connect to host: " + e.Message;
			}
			catch (TaskCanceledException)
			{
				err = "Request timed out";
			}
			catch (Exception e)
			{
				err = e.Message;
			}
			lock (m_Lock)
			{
				m_Bytes = body;
				m_Error = err;
			}
			m_IsDone = true;
		}
	}
}
