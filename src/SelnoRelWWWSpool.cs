using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace EvneDor
{
	/// <summary>
	/// Sends HTTP requests to the first endpoint that answers. A hidden component checks them each
	/// frame, so callbacks run only inside a frame, never inside SendRequest.
	/// </summary>
	public static class SelnoRelWWWSpool
	{
		private class SpooledRequest
		{
			public string[] endpoints;
			public int endpointIndex;
			public string path;
			public byte[] body;
			public Dictionary<string, string> headers;
			public Action<WWW, bool> callback;
			public float timeoutSeconds;
			public WWW www;
			public Stopwatch started;

			public void Start()
			{
				string url = endpoints[endpointIndex] + path;
				www = body == null ? new WWW(url) : new WWW(url, body, headers);
				started = Stopwatch.StartNew();
			}
		}

		private class Spool : MonoBehaviour
		{
			public readonly List<SpooledRequest> requests = new List<SpooledRequest>();

			private void Update()
			{
				foreach (SpooledRequest request in requests.ToArray())
				{
					bool timedOut = !request.www.isDone && request.timeoutSeconds > 0 && request.started.Elapsed.TotalSeconds > request.timeoutSeconds;
					if (timedOut)
					{
						request.www.Dispose();
					}
					else if (!request.www.isDone)
					{
						continue;
					}
					else if (!string.IsNullOrEmpty(request.www.error) && request.endpointIndex + 1 < request.endpoints.Length)
					{
						UnityEngine.Debug.LogWarning("[SelnoRel] " + request.www.url + " failed (" + request.www.error + "), trying the next endpoint.");
						request.www.Dispose();
						request.endpointIndex++;
						request.Start();
						continue;
					}
					requests.Remove(request);
					request.callback(request.www, timedOut);
				}
			}
		}

		private static Spool m_Spool;

		private static Spool Instance
		{
			get
			{
				if (m_Spool == null)
				{
					GameObject spoolGameObject = new GameObject("SelnoRelWWWSpool");
					spoolGameObject.hideFlags = HideFlags.HideAndDontSave;
					UnityEngine.Object.DontDestroyOnLoad(spoolGameObject);
					m_Spool = spoolGameObject.AddComponent<Spool>();
				}
				return m_Spool;
			}
		}

		/// <summary>
		/// A GET of endpoints[0] + path. timeoutSeconds at or below 0 sets no timeout.
		/// </summary>
		public static void SendRequest(string[] endpoints, string path, Action<WWW, bool> callback, float timeoutSeconds)
		{
			SendRequest(endpoints, path, null, null, callback, timeoutSeconds);
		}

		/// <summary>
		/// A POST of body to endpoints[0] + path. A network error moves on to the next endpoint;
		/// callback gets the finished WWW, with true when it ran past timeoutSeconds.
		/// </summary>
		public static void SendRequest(string[] endpoints, string path, byte[] body, Dictionary<string, string> headers, Action<WWW, bool> callback, float timeoutSeconds)
		{
			SpooledRequest request = new SpooledRequest
			{
				endpoints = endpoints,
				path = path,
				body = body,
				headers = headers,
				callback = callback,
				timeoutSeconds = timeoutSeconds,
			};
			request.Start();
			Instance.requests.Add(request);
		}
	}
}
