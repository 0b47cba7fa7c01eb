/*
 * Tests how an AuthenticatedSelnoRelter gets sessions, and how the anonymous identifier is made,
 * persisted, confirmed and replaced. Each test calls Register, which starts a local HTTP server
 * with set answers for session and leaderboard requests and registers the client as "main" in
 * SelnoRelterManager. PlayUntil then runs frames until the asynchronous result shows.
 * SessionRequestIdentifiers reads the GetSession requests back from that server's log, so tests
 * can check which identifier each session request carried. It reads m_Server, so Register must run
 * first in any test that uses it.
 */
using System;
using System.Collections.Generic;
using EvneDor;
using EvneDor.Leaderboards.Standard;
using UnityEngine;
using Xunit;

namespace SelnoRel.Tests
{
	public class SessionTests : HostTest
	{
		/// <summary>
		/// Assigned by StartServer inside Register; null in a test that has not called Register.
		/// </summary>
		private SelnoRelServer.Server m_Server;

		/// <summary>
		/// An AuthenticatedSelnoRelter registered as the game registers it, against a server
		/// stand-in that opens sessions naming the given identifier.
		/// </summary>
		private AuthenticatedSelnoRelter Register(string serverIdentifier = null, string key = null)
		{
			// The GetSession answer names serverIdentifier as AnonymousIdentifier; with the
			// default null, the local identifier is expected to stay. The same key goes to the
			// server here and to the client below, and the encryption test expects the logged
			// bodies to be readable with it.
			string endpoint = StartServer(out m_Server, new Dictionary<string, object>
			{
				["EvneDor.GetSession"] = Answer("EvneDor.SelnoRelSession", "SessionId", "s-1", "SessionHandler", "h-1", "AnonymousIdentifier", serverIdentifier),
				["EvneDor.Leaderboards.Standard.GetLeaderboard"] = Answer("EvneDor.Leaderboards.Standard.GetLeaderboardResponse", "PersonalPositionEstimate", 5),
			}, key);
			AuthenticatedSelnoRelter selnorelter = new AuthenticatedSelnoRelter(new List<string> { endpoint }, new BasicSelnoRelter.Options());
			selnorelter.EncryptionKey = key;
			// After this registration, the polling test expects ConnectivityMonitor.Primary to be
			// this client and to share its Monitor.
			SelnoRelterManager.Instance["main"] = selnorelter;
			return selnorelter;
		}

		private List<string> SessionRequestIdentifiers()
		{
			// Keeps only the GetSession requests in the server log, in send order, and maps each
			// to the AnonymousIdentifier it sent; an empty list means no session was requested.
			return SentRequests(m_Server).FindAll(request => (string)request["$classname"] == "EvneDor.GetSession").ConvertAll(request => (string)request["AnonymousIdentifier"]);
		}

		[Fact]
		public void EncryptedRequestsCarryTheSessionHeadersOnceThereIsASession()
		{
			// With the network marked unreachable, the test expects no session to exist when the
			// first request goes out, so that batch must lack the session headers.
			Application.internetReachability = NetworkReachability.NotReachable;
			AuthenticatedSelnoRelter selnorelter = Register(key: "shared secret");
			GetLeaderboard withoutSession = new GetLeaderboard(), withSession = new GetLeaderboard();
			selnorelter.Send(withoutSession);
			PlayUntil(() => withoutSession.selnorelResponse != null);
			// The session is set by hand rather than fetched, so the second batch must carry
			// exactly these two values.
			selnorelter.Session = new SelnoRelSession { SessionId = "s-9", SessionHandler = "h-9" };
			selnorelter.Send(withSession);
			PlayUntil(() => withSession.selnorelResponse != null);

			// Only posts to /api are request batches. Index 0 is the send made without a session
			// and index 1 the send made after it.
			List<SelnoRelServer.Server.Received> batches = m_Server.Log.FindAll(received => received.Path == "/api");
			Assert.All(batches, received => Assert.True(received.Encrypted));
			Assert.Contains("EvneDor.Leaderboards.Standard.GetLeaderboard", batches[0].Body);
			Assert.False(batches[0].Headers.ContainsKey("sessionid"));
			Assert.False(batches[0].Headers.ContainsKey("sessionhandler"));
			// errormode "0" is sent when no error mode is chosen; TransportTests shows
			// REPORT_ERROR sending "1".
			Assert.Equal(("s-9", "h-9", "0"), (batches[1].Headers["sessionid"], batches[1].Headers["sessionhandler"], batches[1].Headers["errormode"]));
			Assert.Equal(5, Assert.IsType<GetLeaderboardResponse>(withSession.selnorelResponse).PersonalPositionEstimate);
		}

		[Fact]
		public void TheAnonymousIdentifierIsMadeOnceAndReadBackFromThePrefsFile()
		{
			// Clears only the in-memory copy, so the next read must either generate an identifier
			// or load one from storage.
			ForgetAnonymousIdentifierInMemory();
			string identifier = AnonymousIdentifierManager.AnonymousIdentifier;
			// 30 random bytes encode to 40 Base64 characters (30 / 3 × 4), with no padding because
			// 30 divides by 3.
			Assert.Equal(40, identifier.Length);
			Assert.Equal(30, Convert.FromBase64String(identifier).Length);
			// A newly made identifier stays provisional until a session confirms it, which the
			// polling test checks.
			Assert.True(AnonymousIdentifierManager.AnonymousIdentifierIsProvisional);
			Assert.Equal(identifier, AnonymousIdentifierManager.AnonymousIdentifier);

			// Pointing Application.dataPath at this test's DataPath and forgetting again forces a
			// read from storage. The same value coming back still provisional shows that both the
			// identifier and its provisional state are persisted.
			Application.dataPath = DataPath;
			ForgetAnonymousIdentifierInMemory();

			Assert.Equal(identifier, AnonymousIdentifierManager.AnonymousIdentifier);
			Assert.True(AnonymousIdentifierManager.AnonymousIdentifierIsProvisional);
		}

		[Fact]
		public void ThePollingMonitorGetsASessionAndConfirmsTheProvisionalIdentifier()
		{
			ForgetAnonymousIdentifierInMemory();
			string identifier = AnonymousIdentifierManager.AnonymousIdentifier;
			AuthenticatedSelnoRelter selnorelter = Register();
			Assert.Same(selnorelter, ConnectivityMonitor.Primary);
			Assert.Same(ConnectivityMonitor.Primary.Monitor, selnorelter.Monitor);

			// The test sends nothing itself; the session comes from the connectivity monitor this
			// client shares with ConnectivityMonitor.Primary.
			PlayUntil(() => selnorelter.Session != null);

			Assert.Equal(("s-1", "h-1"), (selnorelter.Session.SessionId, selnorelter.Session.SessionHandler));
			// Exactly one GetSession request, and it carried the identifier made above.
			Assert.Equal(new[] { identifier }, SessionRequestIdentifiers());
			Assert.Equal(identifier, AnonymousIdentifierManager.AnonymousIdentifier);
			// A session that names no other identifier confirms the provisional one without
			// changing its value.
			Assert.False(AnonymousIdentifierManager.AnonymousIdentifierIsProvisional);
		}

		[Fact]
		public void ASocialLoginWithANewIdentifierStoresItRefreshesTheSessionAndCallsBack()
		{
			Application.internetReachability = NetworkReachability.NotReachable;
			AuthenticatedSelnoRelter selnorelter = Register();
			List<string> events = new List<string>();
			// Records when the change notification fires relative to the login's completion
			// callback.
			AnonymousIdentifierManager.OnAnonymousIdentifierChanged = () => events.Add("changed");

			AnonymousIdentifierManager.OnSocialNetworkLogin("social-id", () => events.Add("complete"));
			// The new identifier is written to PlayerPrefs synchronously, before any frame runs.
			Assert.Equal("social-id", PlayerPrefs.GetString("AnonymousIdentifier", ""));
			PlayUntil(() => events.Count == 2);

			// The change notification comes first. Completion waits for the session refresh, whose
			// only request carried "social-id".
			Assert.Equal(new[] { "changed", "complete" }, events);
			Assert.Equal(new[] { "social-id" }, SessionRequestIdentifiers());
			Assert.NotNull(selnorelter.Session);

			// A second login with the identifier already in use calls back synchronously:
			// events[2] is present before any frame runs.
			AnonymousIdentifierManager.OnSocialNetworkLogin("social-id", () => events.Add("already in place"));
			Assert.Equal("already in place", events[2]);
		}

		[Fact]
		public void ASocialLoginBeforeAnyAuthenticatedSelnoRelterCallsBackAtOnce()
		{
			ForgetAnonymousIdentifierInMemory();
			List<string> events = new List<string>();
			AnonymousIdentifierManager.OnAnonymousIdentifierChanged = () => events.Add("changed");

			AnonymousIdentifierManager.OnSocialNetworkLogin("social-id", () => events.Add("complete"));

			// No AuthenticatedSelnoRelter is registered in this test, so there is no primary
			// monitor to wait on. Both callbacks still run, synchronously and in the same order as
			// in the registered case.
			Assert.Null(ConnectivityMonitor.Primary);
			Assert.Equal(new[] { "changed", "complete" }, events);
			Assert.Equal("social-id", PlayerPrefs.GetString("AnonymousIdentifier", ""));
		}

		[Fact]
		public void ASocialLogoutMakesANewProvisionalIdentifierAndRefreshesTheSession()
		{
			Application.internetReachability = NetworkReachability.NotReachable;
			Register();
			string before = AnonymousIdentifierManager.AnonymousIdentifier;
			bool calledBack = false;

			// The replacement identifier is in place as soon as the call returns, before any frame
			// runs.
			AnonymousIdentifierManager.OnSocialNetworkLogout(() => calledBack = true);
			string after = AnonymousIdentifierManager.AnonymousIdentifier;
			Assert.NotEqual(before, after);
			Assert.True(AnonymousIdentifierManager.AnonymousIdentifierIsProvisional);
			PlayUntil(() => calledBack);

			// The only session request carried the new identifier, so the refresh happened after
			// the swap.
			Assert.Equal(new[] { after }, SessionRequestIdentifiers());
		}

		[Fact]
		public void ASessionNamingAnotherIdentifierReplacesTheLocalOne()
		{
			// The server's session names "server-id", which differs from the locally made
			// identifier.
			AuthenticatedSelnoRelter selnorelter = Register("server-id");

			PlayUntil(() => selnorelter.Session != null);

			// The server's identifier wins: it replaces the local one in memory and in
			// PlayerPrefs, and it is confirmed rather than provisional.
			Assert.Equal("server-id", AnonymousIdentifierManager.AnonymousIdentifier);
			Assert.Equal("server-id", PlayerPrefs.GetString("AnonymousIdentifier", ""));
			Assert.False(AnonymousIdentifierManager.AnonymousIdentifierIsProvisional);
		}
	}
}
