using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using EvneDor;
using EvneDor.MiniJSON;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelnoRel.Tests
{
	/// <summary>
	/// Plays the Unity host for a test: a fresh data folder, frames, and the server stand-in on a
	/// free loopback port; the application quits when the test ends.
	/// </summary>
	public abstract class HostTest : IDisposable
	{
		protected readonly string DataPath = Directory.CreateTempSubdirectory("selnorel").FullName;
		private readonly List<IDisposable> m_Servers = new List<IDisposable>();

		protected HostTest()
		{
			Application.dataPath = DataPath;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		public void Dispose()
		{
			UnityEngine.Host.Quit();
			AnonymousIdentifierManager.OnAnonymousIdentifierChanged = null;
			m_Servers.ForEach(server => server.Dispose());
			Directory.Delete(DataPath, true);
		}

		protected static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>
		/// An endpoint where nothing listens.
		/// </summary>
		protected static string DeadEndpoint()
		{
			return "http://127.0.0.1:" + FreePort();
		}

		/// <summary>
		/// Starts the server stand-in with answers by request class name, and gives its endpoint.
		/// </summary>
		protected string StartServer(out SelnoRelServer.Server server, Dictionary<string, object> answers, string key = null)
		{
			string answersFile = Path.Combine(DataPath, "answers" + m_Servers.Count + ".json");
			File.WriteAllText(answersFile, Json.Serialize(answers));
			int port = FreePort();
			server = new SelnoRelServer.Server(port, "1.2.3", answersFile, key);
			m_Servers.Add(server);
			return "http://127.0.0.1:" + port;
		}

		/// <summary>
		/// Plays frames until done holds, failing after ten seconds.
		/// </summary>
		protected static void PlayUntil(Func<bool> done)
		{
			DateTime giveUp = DateTime.UtcNow.AddSeconds(10);
			while (!done())
			{
				Assert.True(DateTime.UtcNow < giveUp, "timed out playing frames");
				UnityEngine.Host.RunFrame();
				Thread.Sleep(5);
			}
		}

		protected static void PlayFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				UnityEngine.Host.RunFrame();
				Thread.Sleep(5);
			}
		}

		protected static Dictionary<string, object> Answer(string className, params object[] fieldsAndValues)
		{
			Dictionary<string, object> answer = new Dictionary<string, object> { ["$classname"] = className };
			for (int i = 0; i < fieldsAndValues.Length; i += 2)
				answer[(string)fieldsAndValues[i]] = fieldsAndValues[i + 1];
			return answer;
		}

		/// <summary>
		/// Every request that reached /api, batch after batch, as the server stand-in read it.
		/// </summary>
		protected static List<Dictionary<string, object>> SentRequests(SelnoRelServer.Server server)
		{
			List<Dictionary<string, object>> requests = new List<Dictionary<string, object>>();
			foreach (SelnoRelServer.Server.Received received in server.Log)
			{
				if (received.Path != "/api")
					continue;
				foreach (object request in (List<object>)((Dictionary<string, object>)Json.Deserialize(received.Body))["r"])
					requests.Add((Dictionary<string, object>)request);
			}
			return requests;
		}

		/// <summary>
		/// Forgets the identifier read into memory, as a new run of the game would.
		/// </summary>
		protected static void ForgetAnonymousIdentifierInMemory()
		{
			typeof(AnonymousIdentifierManager).GetField("_anonymousIdentifier", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}
	}
}
