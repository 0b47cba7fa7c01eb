using System.Collections.Generic;
using EvneDor;
using EvneDor.AdPriority.AdPriority;
using EvneDor.Bulletin.Core;
using EvneDor.Leaderboards.Friend;
using EvneDor.Leaderboards.Ranked;
using EvneDor.Leaderboards.Standard;
using EvneDor.Localisation.Core;
using EvneDor.MiniJSON;
using Xunit;
using static SelnoRel.Tests.StoreTests;

namespace SelnoRel.Tests
{
	public class MessageTests : HostTest
	{
		private static Dictionary<string, object> Sent(SelnoRelRequest request)
		{
			return (Dictionary<string, object>)Json.Deserialize(request.Serialise());
		}

		[Fact]
		public void LeaderboardRequestsSendTheirOwnClassAndFields()
		{
			Assert.Equal(new Dictionary<string, object> { ["$classname"] = "EvneDor.Leaderboards.Standard.SubmitScore", ["Score"] = 42L, ["LeaderboardKey"] = "weekly", ["Ascending"] = true },
				Sent(new SubmitScore { Score = 42, LeaderboardKey = "weekly", Ascending = true }));
			foreach (GetLeaderboard request in new GetLeaderboard[] { new GetLeaderboard(), new GetFriendLeaderboard(), new GetRankedLeaderboard() })
			{
				request.LeaderboardKey = "weekly";
				request.UserBuffer = 5;
				Assert.Equal(new Dictionary<string, object> { ["$classname"] = request.GetType().FullName, ["LeaderboardKey"] = "weekly", ["UserBuffer"] = 5L, ["Ascending"] = false },
					Sent(request));
			}
		}

		[Fact]
		public void LeaderboardResponsesParseAndNotReadyArrivesAsAnError()
		{
			GetLeaderboardResponse board = Reply<GetLeaderboardResponse>("""
				{"r":[{"$classname":"EvneDor.Leaderboards.Standard.GetLeaderboardResponse","PersonalPositionEstimate":12,"Entries":[{"$classname":"EvneDor.Leaderboards.Standard.LeaderboardEntry",
				"Score":300,"IsMe":true,"User":{"$classname":"EvneDor.UserAccount.Common.BasicSocialUserInformation","Identifier":"u1","Name":"Ann"}}]}]}
				""");
			LeaderboardEntry entry = Assert.Single(board.Entries);
			Assert.Equal((12, 300, true, "u1", "Ann"), (board.PersonalPositionEstimate, entry.Score, entry.IsMe, entry.User.Identifier, entry.User.Name));

			GetRankedLeaderboardResponse ranked = Reply<GetRankedLeaderboardResponse>("""
				{"r":[{"$classname":"EvneDor.Leaderboards.Ranked.GetRankedLeaderboardResponse","Ranks":[{"$classname":"EvneDor.Leaderboards.Ranked.LeaderboardRank",
				"RankIndex":2,"RankBoundary":1000,"Entries":[{"$classname":"EvneDor.Leaderboards.Standard.LeaderboardEntry","Score":1200}]}]}]}
				""");
			LeaderboardRank rank = Assert.Single(ranked.Ranks);
			Assert.Equal((2, 1000, 1200), (rank.RankIndex, rank.RankBoundary, Assert.Single(rank.Entries).Score));

			GetRanksListResponse ranks = Reply<GetRanksListResponse>("""
				{"r":[{"$classname":"EvneDor.Leaderboards.Ranked.GetRanksListResponse","Ranks":[100,500,"900"],"OwnScore":450}]}
				""");
			Assert.Equal(new[] { 100, 500, 900 }, ranks.Ranks);
			Assert.Equal(450, ranks.OwnScore);

			SelnoRelRequest request = new GetRankedLeaderboard();
			Reply<SelnoRelError>("""{"r":[{"$classname":"EvneDor.Leaderboards.Ranked.RankedLeaderboardNotReady","message":"not yet"}]}""", request);
			Assert.Equal("not yet", Assert.IsType<RankedLeaderboardNotReady>(request.selnorelError).message);
		}

		[Fact]
		public void LocalisationSendsTheLocaleAndParsesStrings()
		{
			Assert.Equal(new Dictionary<string, object> { ["$classname"] = "EvneDor.Localisation.Core.RegisterUserLocale", ["TimeZoneOffset"] = -18000000L, ["LanguageCode"] = "fr" },
				Sent(new RegisterUserLocale { TimeZoneOffset = -18000000, LanguageCode = "fr" }));
			GetLocalisedStringsResponse strings = Reply<GetLocalisedStringsResponse>("""
				{"r":[{"$classname":"EvneDor.Localisation.Core.GetLocalisedStringsResponse","StringNames":["hello","bye"],"Values":["bonjour","au revoir"]}]}
				""");
			Assert.Equal(new[] { "hello", "bye" }, strings.StringNames);
			Assert.Equal(new[] { "bonjour", "au revoir" }, strings.Values);
		}

		[Fact]
		public void AdPrioritySendsAndParsesSectorsTiersAndPluginTags()
		{
			Assert.Equal(new Dictionary<string, object> { ["$classname"] = "EvneDor.AdPriority.AdPriority.GetAdPriority", ["Platform"] = "android", ["DataVersion"] = -1L, ["UseVoidResponses"] = 1L },
				Sent(new GetAdPriority("android")));
			GetAdPriorityResponse response = Reply<GetAdPriorityResponse>("""
				{"r":[{"$classname":"EvneDor.AdPriority.AdPriority.GetAdPriorityResponse","DataVersion":4,"AllProviders":["Admob","Unity"],"VideoReward":25,"AdFlags":"f",
				"ProviderTiers":[{"$classname":"EvneDor.AdPriority.AdPriority.ProviderTier","provider":"Admob","tier":3}],
				"Sectors":[{"$classname":"EvneDor.AdPriority.AdPriority.AdSector","Name":"menu","_providers":["Admob"],
				"metaData":{"$classname":"EvneDor.AdPriority.AdPriority.AdSectorMetaData","sectorType":"banner","impressionsCap":10,"impressionsCooldown":60,"gracePeriod":2,
				"minVersion":"1.0","additionalMisc":"{\"PluginTags\":{\"Admob\":\"user_muffins:123\"}}"}},
				{"$classname":"EvneDor.AdPriority.AdPriority.AdSector","Name":"bare"}]}]}
				""");

			Assert.Equal((4, 25, "f"), (response.DataVersion, response.VideoReward, response.AdFlags));
			Assert.Equal(new[] { "Admob", "Unity" }, response.AllProviders);
			AdSector menu = response.Sectors[0];
			Assert.Equal(("menu", "banner", 10, 60, 2, "1.0"), (menu.Name, menu.metaData.sectorType, menu.metaData.impressionsCap, menu.metaData.impressionsCooldown, menu.metaData.gracePeriod, menu.metaData.minVersion));
			Assert.Equal(new[] { "Admob" }, menu._providers);
			Assert.Empty(response.Sectors[1]._providers);
			Assert.Null(response.Sectors[1].metaData);
			Assert.Equal(3, response.GetProviderTier("ADMOB"));
			Assert.Equal(1, response.GetProviderTier("Unity"));

			Assert.Equal(new Dictionary<string, string> { ["Admob"] = "user_muffins:123" }, menu.metaData.ParsePluginTags());
			Assert.Equal("user_muffins:123", menu.metaData.ParsePluginTag("Admob"));
			Assert.Null(menu.metaData.ParsePluginTag("Unity"));
			Assert.Empty(new AdSectorMetaData().ParsePluginTags());
			Assert.Null(new AdSectorMetaData { additionalMisc = "not json" }.ParsePluginTags());
		}

		[Fact]
		public void BulletinsSendAndParseEveryKind()
		{
			Assert.Equal(new Dictionary<string, object> { ["$classname"] = "EvneDor.Bulletin.Core.GetActiveBulletins", ["DebugTimeOffset"] = 5L, ["LocalTimeOffset"] = 3600L },
				Sent(new GetActiveBulletins { DebugTimeOffset = 5, LocalTimeOffset = 3600 }));
			Assert.Equal(new Dictionary<string, object> { ["$classname"] = "EvneDor.Bulletin.Core.GetDebugBulletins", ["DebugDocumentName"] = "qa" },
				Sent(new GetDebugBulletins { DebugDocumentName = "qa" }));

			GetActiveBulletinsResponse response = Reply<GetActiveBulletinsResponse>("""
				{"r":[{"$classname":"EvneDor.Bulletin.Core.GetActiveBulletinsResponse","Bulletins":[
				{"$classname":"EvneDor.Bulletin.Core.Bulletin","Identifier":"plain","Priority":1},
				{"$classname":"EvneDor.Bulletin.Core.GlobalBulletin","Identifier":"global","StartTimestamp":10,"EndTimestamp":20},
				{"$classname":"EvneDor.Bulletin.Core.UserBulletin","Identifier":"user","TargetUserIdentifier":"u2","SourceUserIdentifier":"u1","RequestedReceipt":true,"SentTimestamp":30},
				{"$classname":"EvneDor.Bulletin.Core.ReceiptBulletin","Identifier":"receipt","ReceivedTimestamp":40,"SourceUserIdentifier":"u2",
				"OriginalBulletin":{"$classname":"EvneDor.Bulletin.Core.UserBulletin","Identifier":"user","UniqueIdentifier":77}}]}]}
				""");

			Assert.Equal(("plain", 1), (response.Bulletins[0].Identifier, response.Bulletins[0].Priority));
			GlobalBulletin global = Assert.IsType<GlobalBulletin>(response.Bulletins[1]);
			Assert.Equal(("global", 10L, 20L), (global.Identifier, global.StartTimestamp, global.EndTimestamp));
			UserBulletin user = Assert.IsType<UserBulletin>(response.Bulletins[2]);
			Assert.Equal(("u2", "u1", true, 30L), (user.TargetUserIdentifier, user.SourceUserIdentifier, user.RequestedReceipt, user.SentTimestamp));
			ReceiptBulletin receipt = Assert.IsType<ReceiptBulletin>(response.Bulletins[3]);
			Assert.Equal(("receipt", 40L, "u2"), (receipt.Identifier, receipt.ReceivedTimestamp, receipt.SourceUserIdentifier));
			UserBulletin original = Assert.IsType<UserBulletin>(receipt.OriginalBulletin);
			Assert.Equal(("user", 77L), (original.Identifier, original.UniqueIdentifier));
		}
	}
}
