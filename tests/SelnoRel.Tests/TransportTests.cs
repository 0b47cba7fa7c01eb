/*
 * Tests BasicSelnoRelter's transport: batching, typed responses, callbacks, server and network
 * errors, falling over to another endpoint, timeouts, hooks, headers and the
 * required-client-version lookup. The constructor starts one local server per test, which answers
 * only GetLeaderboard and RegisterUserLocale, so any other request class gets a server error.
 * Counted wires a request's completion callback to a shared list, which lets each test count
 * completions and check their order. PlayUntil runs frames until the expected callbacks have run.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using EvneDor;
using EvneDor.Leaderboards.Standard;
using EvneDor.Localisation.Core;
using EvneDor.MiniJSON;
using Xunit;

namespace SelnoRel.Tests
{
	public class TransportTests : HostTest
	{
		private SelnoRelServer.Server m_Server;
		/// <summary>
		/// Base URL of the server started in the constructor. It can be readonly because xUnit
		/// makes a new instance for each test.
		/// </summary>
		private readonly string m_Endpoint;

		public TransportTests()
		{
			// The RegisterUserLocale answer is a plain SelnoRelResponse, so that request gets the
			// base response type.
			m_Endpoint = StartServer(out m_Server, new Dictionary<string, object>
			{
				["EvneDor.Leaderboards.Standard.GetLeaderboard"] = Answer("EvneDor.Leaderboards.Standard.GetLeaderboardResponse", "PersonalPositionEstimate", 5),
				["EvneDor.Localisation.Core.RegisterUserLocale"] = Answer("EvneDor.SelnoRelResponse"),
			});
		}

		private static SelnoRelRequest Counted(SelnoRelRequest request, List<SelnoRelRequest> completed)
		{
			// Completion appends the request itself, so the list order is completion order and a
			// repeat shows a double callback.
			request.selnorelRequestCompleteCallback = completed.Add;
			return request;
		}

		[Fact]
		public void ABatchOfTwoGetsBothTypedResponsesAndEachCallbackOnce()
		{
			List<SelnoRelRequest> completed = new List<SelnoRelRequest>();
			SelnoRelRequest board = Counted(new GetLeaderboard(), completed), locale = Counted(new RegisterUserLocale(), completed);
			// Both requests go out in one batch with no Options, and nothing completes before a
			// frame runs.
			new BasicSelnoRelter(new List<string> { m_Endpoint }).Send(new[] { board, locale }, null);
			Assert.Empty(completed);

			PlayUntil(() => completed.Count == 2);
			// Extra frames give a duplicate callback time to arrive before the count is checked.
			PlayFrames(5);

			Assert.Equal(new[] { board, locale }, completed);
			Assert.Equal(5, Assert.IsType<GetLeaderboardResponse>(board.selnorelResponse).PersonalPositionEstimate);
			Assert.IsType<SelnoRelResponse>(locale.selnorelResponse);
			// The locale request reached the server exactly once.
			Assert.Single(SentRequests(m_Server).FindAll(request => (string)request["$classname"] == "EvneDor.Localisation.Core.RegisterUserLocale"));
		}

		[Fact]
		public void AServerErrorArrivesAsTheErrorAndTheDefaultErrorCallbackFires()
		{
			List<SelnoRelRequest> completed = new List<SelnoRelRequest>(), failed = new List<SelnoRelRequest>();
			BasicSelnoRelter selnorelter = new BasicSelnoRelter(new List<string> { m_Endpoint });
			selnorelter.defaultSelnoRelErrorCallback = failed.Add;
			// This server has no answer for SubmitScore, so the reply is an error.
			SelnoRelRequest request = Counted(new SubmitScore(), completed);
			selnorelter.Send(request);

			// The failure reaches defaultSelnoRelErrorCallback, and the request's own completion
			// callback also runs, as checked next.
			PlayUntil(() => failed.Count == 1);

			Assert.Equal(new[] { request }, completed);
			Assert.Equal("The server stand-in has no answer for EvneDor.Leaderboards.Standard.SubmitScore", request.selnorelError.message);
			Assert.Null(request.selnorelResponse);
		}

		[Fact]
		public void RequiredClientVersionComesFromTheServerOrFallsToZero()
		{
			BasicSelnoRelter answered = new BasicSelnoRelter(new List<string> { m_Endpoint });
			BasicSelnoRelter unanswered = new BasicSelnoRelter(new List<string> { DeadEndpoint() });
			// The version is fetched in the background after construction and is null until that
			// fetch ends.
			Assert.Null(answered.RequiredClientVersion);

			PlayUntil(() => answered.RequiredClientVersion != null && unanswered.RequiredClientVersion != null);

			Assert.Equal("1.2.3", answered.RequiredClientVersion);
			// A dead endpoint yields "0" rather than leaving the value null, so a wait on it still
			// ends.
			Assert.Equal("0", unanswered.RequiredClientVersion);
			// The lookup path ends in the platform name, which is "ios" on this host, as the
			// clientplatform header also shows.
			Assert.Contains(m_Server.Log, received => received.Path == "/required-client-version/ios");
		}

		[Fact]
		public void ADeadFirstEndpointFallsOverToTheSecond()
		{
			List<SelnoRelRequest> completed = new List<SelnoRelRequest>();
			// The dead endpoint comes first in the list, yet the response still arrives from the
			// second.
			BasicSelnoRelter selnorelter = new BasicSelnoRelter(new List<string> { DeadEndpoint(), m_Endpoint });
			selnorelter.Send(Counted(new GetLeaderboard(), completed));

			PlayUntil(() => completed.Count == 1);

			Assert.IsType<GetLeaderboardResponse>(completed[0].selnorelResponse);
		}

		[Fact]
		public void NetworkFailuresAndTimeoutsReachTheCallbacksAsTheOptionsSay()
		{
			List<SelnoRelRequest> completed = new List<SelnoRelRequest>();
			List<UnityEngine.WWW> httpErrors = new List<UnityEngine.WWW>();
			BasicSelnoRelter unreachable = new BasicSelnoRelter(new List<string> { DeadEndpoint() });
			unreachable.httpErrorCallback = httpErrors.Add;
			SelnoRelRequest reported = Counted(new GetLeaderboard(), completed), silent = Counted(new GetLeaderboard(), completed);
			// networkErrorAsSelnoRelError decides whether a network failure completes the request
			// with an error. With default Options, silent never completes, so completed ends with
			// two entries, not three.
			unreachable.Send(reported, new BasicSelnoRelter.Options { networkErrorAsSelnoRelError = true });
			unreachable.Send(silent, new BasicSelnoRelter.Options());

			// The listener accepts a connection but never answers. Port 0 picks a free port, and
			// the short RequestTimeout of 0.3 ends the wait.
			TcpListener hung = new TcpListener(IPAddress.Loopback, 0);
			hung.Start();
			hung.BeginAcceptTcpClient(result => { }, null);
			BasicSelnoRelter slow = new BasicSelnoRelter(new List<string> { "http://127.0.0.1:" + ((IPEndPoint)hung.LocalEndpoint).Port });
			slow.RequestTimeout = 0.3f;
			SelnoRelRequest timedOut = Counted(new GetLeaderboard(), completed);
			slow.Send(timedOut, new BasicSelnoRelter.Options { networkErrorAsSelnoRelError = true });

			// httpErrors fills only from the unreachable client, the only one with
			// httpErrorCallback set. Both of its sends report there, whatever their options.
			PlayUntil(() => completed.Count == 2 && httpErrors.Count == 2);
			hung.Stop();

			Assert.Equal(new HashSet<SelnoRelRequest> { reported, timedOut }, new HashSet<SelnoRelRequest>(completed));
			Assert.IsType<SelnorelNetworkAccessError>(reported.selnorelError);
			// The error's message is the transport's own error text.
			Assert.Equal(httpErrors[0].error, reported.selnorelError.message);
			Assert.NotNull(httpErrors[1].error);
			Assert.Null(silent.selnorelError);
			// A timeout surfaces as a network access error whose message is "Timed Out".
			Assert.Equal("Timed Out", Assert.IsType<SelnorelNetworkAccessError>(timedOut.selnorelError).message);
		}

		[Fact]
		public void TheHooksSeeTheRequestsAndProcessingGoesOnThroughTheirContinuations()
		{
			List<SelnoRelRequest> completed = new List<SelnoRelRequest>();
			List<string> seen = new List<string>();
			BasicSelnoRelter selnorelter = new BasicSelnoRelter(new List<string> { m_Endpoint });
			GetLeaderboard request = (GetLeaderboard)Counted(new GetLeaderboard(), completed);
			// Each hook receives the batch and a continuation, and processing goes on through
			// continueProcessing.
			selnorelter.OnRequestsPreSend += (requests, continueProcessing) =>
			{
				seen.Add("pre-send " + requests.Length);
				((GetLeaderboard)requests[0]).LeaderboardKey = "set by the hook";
				continueProcessing(requests);
			};
			selnorelter.OnResponseReceivedForRequests += (requests, continueProcessing) =>
			{
				// The typed response is already attached to the request when this hook runs.
				seen.Add("received " + requests[0].selnorelResponse.GetType().Name);
				continueProcessing(requests);
			};
			selnorelter.Send(request);

			PlayUntil(() => completed.Count == 1);

			Assert.Equal(new[] { "pre-send 1", "received GetLeaderboardResponse" }, seen);
			Assert.Equal("set by the hook", SentRequests(m_Server)[0]["LeaderboardKey"]);
		}

		[Fact]
		public void TheHeadersCarryTheClientSettingsAndEndpointsAreAddedOnce()
		{
			List<SelnoRelRequest> completed = new List<SelnoRelRequest>();
			BasicSelnoRelter selnorelter = new BasicSelnoRelter(new List<string> { m_Endpoint });
			selnorelter.ClientVersion = "2.0";
			selnorelter.ClientBuildType = "debug";
			// An endpoint that differs only in case is ignored, and a new one is appended at the
			// end.
			selnorelter.SafelyAddEndpoint(m_Endpoint.ToUpperInvariant());
			selnorelter.SafelyAddEndpoint("http://127.0.0.1:1");
			Assert.Equal(new List<string> { m_Endpoint, "http://127.0.0.1:1" }, selnorelter.endPointUrls);
			// REPORT_ERROR is sent as errormode "1", against "0" when no mode is chosen.
			selnorelter.Send(Counted(new GetLeaderboard(), completed), new BasicSelnoRelter.Options { errorMode = BasicSelnoRelter.ErrorMode.REPORT_ERROR });

			PlayUntil(() => completed.Count == 1);

			Dictionary<string, string> headers = m_Server.Log.Find(received => received.Path == "/api").Headers;
			// The headers come from the first /api post, which is the only batch this test sends.
			Assert.Equal(("1", "2.0", "ios", "debug"), (headers["errormode"], headers["clientversion"], headers["clientplatform"], headers["clientbuildtype"]));
		}

		[Fact]
		public void TheSameRequestTwiceInOneBatchSendsValidJson()
		{
			List<SelnoRelRequest> completed = new List<SelnoRelRequest>();
			SelnoRelRequest request = Counted(new GetLeaderboard(), completed);
			// One request object appears twice in the same batch.
			new BasicSelnoRelter(new List<string> { m_Endpoint }).Send(new[] { request, request }, null);

			PlayUntil(() => completed.Count == 2);

			// The body must still parse as JSON and the server must log two requests; the one
			// object ends up with a GetLeaderboardResponse after completing twice.
			Assert.NotNull(Json.Deserialize(m_Server.Log.Find(received => received.Path == "/api").Body));
			Assert.Equal(2, SentRequests(m_Server).Count);
			Assert.IsType<GetLeaderboardResponse>(request.selnorelResponse);
		}
	}
}
