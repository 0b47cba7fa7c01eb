/*
 * Tests how SelnoRelStaticDataCache chooses between its cached copy and a server download, and how
 * StaticDataManager registers, fetches and unregisters. Serve starts a local server that answers
 * data requests and, optionally, timestamp requests. Cache seeds the PlayerPrefs entry the cache
 * reads for document "items". GetLatest runs one GetLatestStaticData call to completion and
 * returns its error and data. Downloads counts full data requests in the server log, which shows
 * whether the cache fetched a new copy or reused its own.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using EvneDor;
using EvneDor.StaticDataAPI.Core;
using EvneDor.StaticDataAPI.SelnoRelStaticDataCache;
using EvneDor.StaticDataAPI.StaticDataManager;
using UnityEngine;
using Xunit;

namespace SelnoRel.Tests
{
	public class StaticDataTests : HostTest
	{
		private SelnoRelServer.Server m_Server;

		/// <summary>
		/// With answerTimeStamp false the timestamp request gets no answer, which the error test
		/// uses to make the version check fail.
		/// </summary>
		private string Serve(long timeStamp, bool answerTimeStamp = true)
		{
			Dictionary<string, object> answers = new Dictionary<string, object>
			{
				["EvneDor.StaticDataAPI.Core.GetStaticDataRequest"] = Answer("EvneDor.StaticDataAPI.Core.GetStaticDataResponse", "TimeStamp", timeStamp, "VariationName", "Default", "Data", new Dictionary<string, object> { ["coins"] = 10 }),
			};
			if (answerTimeStamp)
				answers["EvneDor.StaticDataAPI.Core.GetStaticDataTimeStampRequest"] = Answer("EvneDor.StaticDataAPI.Core.GetStaticDataTimeStampResponse", "TimeStamp", timeStamp, "VariationName", "Default");
			return StartServer(out m_Server, answers);
		}

		private static void Cache(long timeStamp)
		{
			// The cached coins value is 1 and the server sends 10, so coins shows which copy a
			// result came from.
			PlayerPrefs.SetString("StaticDataCache_items", new GetStaticDataResponse { TimeStamp = timeStamp, Data = new Dictionary<string, object> { ["coins"] = 1 } }.Serialise());
		}

		private static (SelnoRelError, GetStaticDataResponse) GetLatest(string endpoint)
		{
			bool done = false;
			(SelnoRelError, GetStaticDataResponse) result = (null, null);
			// The cache wraps a BasicSelnoRelter over the single endpoint; the callback sets done,
			// which ends the PlayUntil loop.
			new SelnoRelStaticDataCache(new BasicSelnoRelter(new List<string> { endpoint }), "items").GetLatestStaticData((error, data) =>
			{
				result = (error, data);
				done = true;
			});
			PlayUntil(() => done);
			return result;
		}

		private int Downloads()
		{
			return SentRequests(m_Server).FindAll(request => (string)request["$classname"] == "EvneDor.StaticDataAPI.Core.GetStaticDataRequest").Count;
		}

		[Fact]
		public void ANewerServerCopyIsDownloadedAndCached()
		{
			// Cached 4 is older than server 5, so one download is expected and its copy (coins 10)
			// replaces the cached one.
			Cache(4);
			(SelnoRelError error, GetStaticDataResponse data) = GetLatest(Serve(5));

			Assert.Null(error);
			Assert.Equal((5L, "Default", 10L), (data.TimeStamp, data.VariationName, data.Data["coins"]));
			Assert.Equal(1, Downloads());
			// A cache built with no client reads only storage, so this shows the download was
			// written back.
			GetStaticDataResponse cached = new SelnoRelStaticDataCache(null, "items").GetCachedStaticData();
			Assert.Equal((5L, 10L), (cached.TimeStamp, cached.Data["coins"]));
		}

		[Fact]
		public void AnEqualServerTimeStampHandsBackTheCachedCopy()
		{
			// Equal timestamps (5 and 5) do not count as newer: there is no download, and the
			// cached coins 1 come back.
			Cache(5);
			(SelnoRelError error, GetStaticDataResponse data) = GetLatest(Serve(5));

			Assert.Null(error);
			Assert.Equal((5L, 1L), (data.TimeStamp, data.Data["coins"]));
			Assert.Equal(0, Downloads());
		}

		[Fact]
		public void AnUnreachableServerHandsBackTheCachedCopyWithNoError()
		{
			// A dead endpoint is handled as offline: the cached copy with timestamp 3 comes back
			// and the error stays null.
			Cache(3);
			(SelnoRelError error, GetStaticDataResponse data) = GetLatest(DeadEndpoint());

			Assert.Null(error);
			Assert.Equal(3L, data.TimeStamp);
		}

		[Fact]
		public void AServerErrorHandsBackTheErrorAndNoData()
		{
			// The timestamp request goes unanswered, and that server error reaches the callback
			// with null data even though a cached copy exists.
			Cache(3);
			(SelnoRelError error, GetStaticDataResponse data) = GetLatest(Serve(5, answerTimeStamp: false));

			Assert.Contains("GetStaticDataTimeStampRequest", error.message);
			Assert.Null(data);
		}

		[Fact]
		public void WithNothingCachedThePrecacheResourceIsRead()
		{
			SelnoRelStaticDataCache cache = new SelnoRelStaticDataCache(null, "items");
			GetStaticDataResponse empty = cache.GetCachedStaticData();
			// With neither a PlayerPrefs entry nor a precache file, an empty response comes back
			// rather than null, with timestamp 0 and null Data.
			Assert.Equal((0L, null), (empty.TimeStamp, empty.Data));

			string precache = Path.Combine(DataPath, "Resources", "PreCache");
			Directory.CreateDirectory(precache);
			// The file name joins the document "items" and the variation "Default"; the same cache
			// instance picks the file up on its next read.
			File.WriteAllText(Path.Combine(precache, "StaticDataPreCache_items_Default.json"), new GetStaticDataResponse { TimeStamp = 2, Data = new Dictionary<string, object> { ["coins"] = 7 } }.Serialise());

			GetStaticDataResponse shipped = cache.GetCachedStaticData();
			Assert.Equal((2L, 7L), (shipped.TimeStamp, shipped.Data["coins"]));
		}

		private static StaticDataManager AddManager(string managerName)
		{
			StaticDataManager manager = new GameObject("static data").AddComponent<StaticDataManager>();
			// Private serialized fields are set by reflection, as the inspector would set them,
			// before Start runs on the first frame.
			foreach ((string field, object value) in new (string, object)[] { ("m_ManagerName", managerName), ("m_DocumentName", "items"), ("m_SelnoRelterName", "static"), ("m_UpdateRequestOnStart", true) })
				typeof(StaticDataManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, value);
			return manager;
		}

		[Fact]
		public void TheManagerRegistersFetchesOnStartRefusesDuplicatesAndUnregisters()
		{
			SelnoRelterManager.Instance["static"] = new BasicSelnoRelter(new List<string> { Serve(5) });
			// Both managers share one name, and only the first to register keeps it.
			StaticDataManager first = AddManager("items manager"), duplicate = AddManager("items manager");
			Assert.Null(first.Data);

			// This frame runs Start on both managers, and Data is already set once it ends.
			UnityEngine.Host.RunFrame();
			Assert.NotNull(first.Data);
			Assert.True(StaticDataManager.Managers.ContainsValue(first));
			Assert.False(StaticDataManager.Managers.ContainsValue(duplicate));
			// The refused duplicate still requests on start, so two downloads are expected, and
			// the result must reach the cache.
			PlayUntil(() => Downloads() == 2 && PlayerPrefs.GetString("StaticDataCache_items", "") != "");

			// Destroying the refused duplicate leaves the first manager's registration in place;
			// only destroying the owner removes the name.
			Object.Destroy(duplicate);
			Assert.True(StaticDataManager.Managers.ContainsKey("items manager"));
			Object.Destroy(first);
			Assert.False(StaticDataManager.Managers.ContainsKey("items manager"));
		}
	}
}
