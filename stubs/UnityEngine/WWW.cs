// Plain stand-in for the Unity engine: WWW, made with real HTTP through HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		private static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler { UseProxy = false });

		private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		private readonly Task m_Task;
		private string m_Error;
		private byte[] m_Bytes = new byte[0];

		public WWW(string url) : this(url, null, null)
		{
		}

		/// <summary>
		/// A POST when postData is given, else a GET.
		/// </summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			m_Task = Fetch(postData, headers);
		}

		private async Task Fetch(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
					request.Content = new ByteArrayContent(postData);
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> header in headers)
					{
						if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
							request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
				}
				using (HttpResponseMessage response = await s_Client.SendAsync(request, m_Cancel.Token))
				{
					m_Bytes = await response.Content.ReadAsByteArrayAsync(m_Cancel.Token);
					if (!response.IsSuccessStatusCode)
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
		}

		public string url { get; private set; }

		public bool isDone
		{
			get { return m_Task.IsCompleted; }
		}

		/// <summary>
		/// Null while running and on success.
		/// </summary>
		public string error
		{
			get { return isDone ? m_Error : null; }
		}

		public byte[] bytes
		{
			get { return isDone ? m_Bytes : new byte[0]; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		public void Dispose()
		{
			m_Cancel.Cancel();
		}
	}
}
