using System.Collections.Generic;
using System.IO;
using EvneDor.Analytics.Events;
using EvneDor.Analytics.Manager;
using UnityEngine;
using Xunit;

namespace SelnoRel.Tests
{
	public class AnalyticsTests : HostTest
	{
		private SelnoRelServer.Server m_Server;
		private readonly string m_Endpoint;

		public AnalyticsTests()
		{
			AnalyticsManager.AllowFileCache = true;
			Application.persistentDataPath = Directory.CreateDirectory(Path.Combine(DataPath, "persistent")).FullName;
			m_Endpoint = StartServer(out m_Server, new Dictionary<string, object>
			{
				["EvneDor.Analytics.Events.SessionStartRequest"] = Answer("EvneDor.Analytics.Events.SessionIdResponse", "SessionId", "sess-1"),
				["EvneDor.Analytics.Events.EventLog"] = Answer("EvneDor.SelnoRelResponse"),
				["EvneDor.Analytics.Events.SessionEndRequest"] = Answer("EvneDor.SelnoRelResponse"),
			});
		}

		private List<Dictionary<string, object>> Sent(string className)
		{
			return SentRequests(m_Server).FindAll(request => (string)request["$classname"] == "EvneDor.Analytics.Events." + className);
		}

		private void Initialise(int sessionReuseMinutes)
		{
			AnalyticsManager.Initialise("1.0", "user-1", new[] { m_Endpoint }, sessionReuseMinutes);
		}

		[Fact]
		public void EventsAndAnEarlierRunsCacheGoOutInOneBatchOnceThereIsASession()
		{
			string cacheFile = Path.Combine(Application.persistentDataPath, "FuzzyAnalytics.log");
			File.WriteAllLines(cacheFile, new[] { new EventLog("sess-0", 1, "earlier run").Serialise() });
			Initialise(30);
			AnalyticsManager.LogEvent("before the session");
			PlayUntil(() => Sent("EventLog").Count == 2);
			Assert.False(File.Exists(cacheFile));
			AnalyticsManager.LogEvent("level_start", new Dictionary<string, object> { ["level"] = 3 });
			AnalyticsManager.LogEvent("level_end");
			PlayUntil(() => Sent("EventLog").Count == 4);

			Dictionary<string, object> start = Assert.Single(Sent("SessionStartRequest"));
			Assert.Equal(("1.0", "user-1", "LinuxPlayer"), (start["ClientVersion"], start["UserId"], start["ClientPlatform"]));
			List<Dictionary<string, object>> events = Sent("EventLog");
			Assert.Equal(("before the session", "sess-1"), (events[0]["EventKey"], events[0]["SessionId"]));
			Assert.Equal(("earlier run", "sess-0"), (events[1]["EventKey"], events[1]["SessionId"]));
			Assert.Equal(("level_start", "sess-1", 3L), (events[2]["EventKey"], events[2]["SessionId"], ((Dictionary<string, object>)events[2]["Parameters"])["level"]));
			Assert.True((long)events[2]["Timestamp"] >= (long)start["StartTime"]);
			Assert.Equal(("level_end", "sess-1"), (events[3]["EventKey"], events[3]["SessionId"]));
			Assert.Equal(3, m_Server.Log.FindAll(received => received.Path == "/api").Count);
		}

		[Fact]
		public void OfflineEventsAreCachedInAFileAndSentWhenTheNetworkIsBack()
		{
			string cacheFile = Path.Combine(Application.persistentDataPath, "FuzzyAnalytics.log");
			Application.internetReachability = NetworkReachability.NotReachable;
			Initialise(30);
			AnalyticsManager.LogEvent("offline", new Dictionary<string, object> { ["coins"] = 5 });
			PlayFrames(2);
			Assert.Contains("\"EventKey\":\"offline\"", Assert.Single(File.ReadAllLines(cacheFile)));

			AnalyticsManager.AllowFileCache = false;
			AnalyticsManager.LogEvent("kept in memory");
			PlayFrames(2);
			Assert.Single(File.ReadAllLines(cacheFile));
			Assert.Empty(Sent("EventLog"));

			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			PlayUntil(() => Sent("EventLog").Count == 2);

			Assert.False(File.Exists(cacheFile));
			List<Dictionary<string, object>> events = Sent("EventLog");
			Assert.Equal(new[] { "kept in memory", "offline" }, events.ConvertAll(sent => (string)sent["EventKey"]));
			Assert.Equal(5L, ((Dictionary<string, object>)events[1]["Parameters"])["coins"]);
		}

		[Fact]
		public void PauseEndsTheSessionAndResumeStartsANewOneOnlyPastTheReuseWindow()
		{
			AnalyticsManager.AllowFileCache = false;
			Initialise(0);
			UnityEngine.Host.SendApplicationPause(false);
			AnalyticsManager.LogEvent("session is there");
			PlayUntil(() => Sent("EventLog").Count == 1);
			Assert.Single(Sent("SessionStartRequest"));

			UnityEngine.Host.SendApplicationPause(true);
			UnityEngine.Host.SendApplicationPause(false);
			PlayUntil(() => Sent("SessionEndRequest").Count == 1 && Sent("SessionStartRequest").Count == 2);
			Assert.Equal("sess-1", Sent("SessionEndRequest")[0]["SessionId"]);

			Initialise(40000);
			AnalyticsManager.LogEvent("session is there again");
			PlayUntil(() => Sent("EventLog").Count == 2);
			UnityEngine.Host.SendApplicationPause(true);
			UnityEngine.Host.SendApplicationPause(false);
			PlayUntil(() => Sent("SessionEndRequest").Count == 2);
			PlayFrames(20);

			Assert.Equal(3, Sent("SessionStartRequest").Count);
		}
	}
}
