/*
 * Tests that store, flash-sale and call-to-action payloads convert into their typed classes, and
 * that Encrypt scrambles chosen fields while keeping readable copies. Reply passes a JSON reply
 * through BasicSelnoRelter.HandleResponses as a finished batch would. It then returns whichever of
 * the request's response or error was set, cast to the type the test names. Other tests convert a
 * parsed dictionary directly with EvneDorTools.ConvertObject, which needs no request. Reply's
 * client points at a dead endpoint and is used only for its response handling.
 */
using System.Collections.Generic;
using EvneDor;
using EvneDor.Arnold.StoreItems;
using EvneDor.CallToAction.CallToAction;
using EvneDor.MiderelTrollRace2.StoreItems;
using EvneDor.MiniJSON;
using EvneDor.Store.Cache;
using EvneDor.Store.Client;
using EvneDor.Store.Core;
using EvneDor.Store.FlashSales;
using Xunit;

namespace SelnoRel.Tests
{
	public class StoreTests : HostTest
	{
		/// <summary>
		/// Hands a server's reply to the client's response handling, as a finished batch does.
		/// </summary>
		internal static T Reply<T>(string replyJson, SelnoRelRequest request = null)
		{
			// A new blank request is enough when the test only needs the converted object.
			request = request ?? new SelnoRelRequest();
			// The reply's "r" array holds one entry for the one request passed here.
			new BasicSelnoRelter(new List<string> { DeadEndpoint() }).HandleResponses(replyJson, new[] { request }, new BasicSelnoRelter.Options());
			// The response takes precedence, and the error is returned only when no response was
			// set. A cast to the wrong type throws InvalidCastException.
			return (T)(object)(request.selnorelResponse ?? request.selnorelError);
		}

		[Fact]
		public void StoreFrontsParseEveryItemTypeAndEncryptScramblesThem()
		{
			// Every "$classname" must resolve to a type, including packages from the game
			// namespaces. One item mixes several cost and reward kinds across Costs, CostsAlt and
			// Rewards.
			GetStoreFrontsResponse response = Reply<GetStoreFrontsResponse>("""
				{"r":[{"$classname":"EvneDor.Store.Core.GetStoreFrontsResponse","StoreFronts":[{"$classname":"EvneDor.Store.Core.StoreFront",
				"StoreFrontId":7,"Name":"Main","MetaTag":"front","Items":[{"$classname":"EvneDor.Store.Core.StoreItem","ItemId":1,"Name":"Bag",
				"ItemEnabled":true,"Consumable":true,"IsDiscounted":true,"DiscountValue":0.25,"MetaTag":"item",
				"Costs":[{"$classname":"EvneDor.Store.Core.InAppPurchaseCost","iOS":"ios.bag","GooglePlay":"gp.bag","Amazon":"amz.bag","IsNonConsumable":true},
					{"$classname":"EvneDor.MiderelTrollRace2.StoreItems.GemPackage","Gems":5}],
				"CostsAlt":[{"$classname":"EvneDor.MiderelTrollRace2.StoreItems.CoinPackage","Coins":100},
					{"$classname":"EvneDor.MiderelTrollRace2.StoreItems.TokenPackage","Tokens":3},
					{"$classname":"EvneDor.MiderelTrollRace2.StoreItems.ScorePackage","Score":900},
					{"$classname":"EvneDor.MiderelTrollRace2.StoreItems.FacebookPackage"}],
				"Rewards":[{"$classname":"EvneDor.MiderelTrollRace2.StoreItems.CoinRewardPackage","Coins":1000},
					{"$classname":"EvneDor.MiderelTrollRace2.StoreItems.GemRewardPackage","Gems":2},
					{"$classname":"EvneDor.MiderelTrollRace2.StoreItems.MagnetUpgrade","Level":3},
					{"$classname":"EvneDor.MiderelTrollRace2.StoreItems.SkateboardRewardPackage","Count":4},
					{"$classname":"EvneDor.MiderelTrollRace2.StoreItems.ObjectTagRewardPackage","Tag":"hat"},
					{"$classname":"EvneDor.MiderelTrollRace2.StoreItems.ItemReferenceReward","ItemRef":"item-1","StoreRef":"store-1"},
					{"$classname":"EvneDor.Arnold.StoreItems.CraftableRewardPackage","Parts":[{"RewardCount":2,"Rarity":"rare","MaxCap":5}]},
					{"$classname":"EvneDor.Arnold.StoreItems.CraftableSpecificRewardPackage","Parts":[{"$classname":"EvneDor.Arnold.StoreItems.CraftableSpecific","CraftableName":"gear","Count":6}]},
					{"$classname":"EvneDor.Arnold.StoreItems.ThemeRewardPackage","Theme":"night"}]}]}]}]}
				""");

			// Each level holds exactly one entry, so Assert.Single also checks that nothing extra
			// was produced.
			StoreFront front = Assert.Single(response.StoreFronts);
			Assert.Equal((7, "Main", "front"), (front.StoreFrontId, front.Name, front.MetaTag));
			StoreItem item = Assert.Single(front.Items);
			// DiscountValue arrives as a JSON number and must come out as the float 0.25f.
			Assert.Equal((1, "Bag", true, true, true, 0.25f, "item"), (item.ItemId, item.Name, item.ItemEnabled, item.Consumable, item.IsDiscounted, item.DiscountValue, item.MetaTag));
			InAppPurchaseCost iap = Assert.IsType<InAppPurchaseCost>(item.Costs[0]);
			Assert.Equal(("ios.bag", "gp.bag", "amz.bag", true), (iap.iOS, iap.GooglePlay, iap.Amazon, iap.IsNonConsumable));
			Assert.Equal(5, Assert.IsType<GemPackage>(item.Costs[1]).Gems);
			CoinPackage coins = Assert.IsType<CoinPackage>(item.CostsAlt[0]);
			Assert.Equal(100, coins.Coins);
			Assert.Equal(3, Assert.IsType<TokenPackage>(item.CostsAlt[1]).Tokens);
			ScorePackage score = Assert.IsType<ScorePackage>(item.CostsAlt[2]);
			Assert.Equal(900, score.Score);
			Assert.IsType<FacebookPackage>(item.CostsAlt[3]);
			Assert.Equal(1000, Assert.IsType<CoinRewardPackage>(item.Rewards[0]).Coins);
			Assert.Equal(2, Assert.IsType<GemRewardPackage>(item.Rewards[1]).Gems);
			MagnetUpgrade upgrade = Assert.IsType<MagnetUpgrade>(item.Rewards[2]);
			Assert.Equal(3, upgrade.Level);
			Assert.Equal(4, Assert.IsType<SkateboardRewardPackage>(item.Rewards[3]).Count);
			ObjectTagRewardPackage tag = Assert.IsType<ObjectTagRewardPackage>(item.Rewards[4]);
			Assert.Equal("hat", tag.Tag);
			ItemReferenceReward reference = Assert.IsType<ItemReferenceReward>(item.Rewards[5]);
			Assert.Equal(("item-1", "store-1"), (reference.ItemRef, reference.StoreRef));
			// This part carries no "$classname" yet still converts to CraftablePossibility with
			// all three fields.
			CraftablePossibility possibility = Assert.Single(Assert.IsType<CraftableRewardPackage>(item.Rewards[6]).Parts);
			Assert.Equal((2, "rare", 5), (possibility.RewardCount, possibility.Rarity, possibility.MaxCap));
			CraftableSpecific specific = Assert.Single(Assert.IsType<CraftableSpecificRewardPackage>(item.Rewards[7]).Parts);
			Assert.Equal(("gear", 6), (specific.CraftableName, specific.Count));
			Assert.Equal("night", Assert.IsType<ThemeRewardPackage>(item.Rewards[8]).Theme);

			// Encrypt is called on the store front only. The nested objects captured above are
			// checked afterwards, which shows they were changed in place.
			front.Encrypt();

			// Each scrambled field keeps a decrypted twin holding the original value, so after
			// Encrypt, code must read the decrypted members.
			Assert.Equal(("ios.bag", "gp.bag", "amz.bag"), (iap.decryptediOS, iap.decryptedGooglePlay, iap.decryptedAmazon));
			Assert.NotEqual("ios.bag", iap.iOS);
			Assert.NotEqual("gp.bag", iap.GooglePlay);
			Assert.Equal((100, 3, "hat", "item-1", "store-1"), (coins.decryptedCoins, upgrade.decryptedLevel, tag.decryptedTag, reference.decryptedItemRef, reference.decryptedStoreRef));
			Assert.NotEqual(100, coins.Coins);
			Assert.NotEqual(3, upgrade.Level);
			Assert.NotEqual("hat", tag.Tag);
			// ScorePackage sits in CostsAlt, so scrambling reaches that list as well as Costs and
			// Rewards.
			Assert.NotEqual(900, score.Score);
			Assert.Equal(900, score.decryptedScore);
		}

		[Fact]
		public void DataVersionParsesAndPurchaseFailedArrivesAsTheError()
		{
			// A request with no fields set serialises to its "$classname" alone.
			Assert.Equal("{\"$classname\":\"EvneDor.Store.Cache.GetStoreDataVersion\"}", new GetStoreDataVersion().Serialise());
			GetStoreDataVersionResponse version = Reply<GetStoreDataVersionResponse>("""
				{"r":[{"$classname":"EvneDor.Store.Cache.GetStoreDataVersionResponse","RevisionNumber":12,"CriticalVersion":3}]}
				""");
			Assert.Equal((12, 3), (version.RevisionNumber, version.CriticalVersion));

			// ExcludeDoNotMigrate must serialise as a JSON boolean, not a string.
			GetStoreFronts request = new GetStoreFronts { ExcludeDoNotMigrate = true };
			Assert.Contains("\"ExcludeDoNotMigrate\":true", request.Serialise());
			// PurchaseFailed is an error type. It lands in selnorelError as the same object with
			// its message, and the response stays null.
			PurchaseFailed failed = Reply<PurchaseFailed>("""{"r":[{"$classname":"EvneDor.Store.Core.PurchaseFailed","message":"card declined"}]}""", request);
			Assert.Equal("card declined", request.selnorelError.message);
			Assert.Same(failed, request.selnorelError);
			Assert.Null(request.selnorelResponse);
		}

		[Fact]
		public void ClientStoreContainerConvertsItemsAndPrices()
		{
			// Items is a string-keyed map whose values convert one by one: the typed entry becomes
			// a ClientStoreItem, while a plain number stays a number.
			ClientStoreContainer container = (ClientStoreContainer)EvneDorTools.ConvertObject((Dictionary<string, object>)Json.Deserialize("""
				{"$classname":"EvneDor.Store.Client.ClientStoreContainer","Items":{"bag":{"$classname":"EvneDor.Store.Core.ClientStoreItem","ItemId":4,"Name":"Bag"},"count":2},
				"Prices":[{"$classname":"EvneDor.Store.Core.InAppPurchaseCost","iOS":"ios.bag"},{"Unknown":1}]}
				"""));

			ClientStoreItem stored = Assert.IsType<ClientStoreItem>(container.Items["bag"]);
			Assert.Equal((4, "Bag"), (stored.ItemId, stored.Name));
			// MiniJSON parses JSON integers as long, hence 2L.
			Assert.Equal(2L, container.Items["count"]);
			Assert.Equal("ios.bag", Assert.IsType<InAppPurchaseCost>(container.Prices[0]).iOS);
			// An entry with no "$classname" becomes a bare EvneDorSerialisable instead of making
			// the conversion fail.
			Assert.IsType<EvneDorSerialisable>(container.Prices[1]);
		}

		[Fact]
		public void FlashSaleAndSalesDataParse()
		{
			// The sale is converted directly from parsed JSON; nested objects and lists carry
			// their own "$classname".
			FlashSale sale = (FlashSale)EvneDorTools.ConvertObject((Dictionary<string, object>)Json.Deserialize("""
				{"$classname":"EvneDor.Store.FlashSales.FlashSale","FlashSaleId":9,"SaleEnabled":true,"Name":"Weekend","OriginalItemId":1,
				"Priority":2,"StartTime":1700000000000,"EndTime":1700000360000,"RecurrenceTotal":4,"ClientDelay":30,
				"Restrictions":[{"$classname":"EvneDor.Store.FlashSales.FlashSalesRestriction"}],
				"Costs":[{"$classname":"EvneDor.MiderelTrollRace2.StoreItems.CoinPackage","Coins":50}],
				"Rewards":[{"$classname":"EvneDor.MiderelTrollRace2.StoreItems.GemRewardPackage","Gems":8}],
				"DialogInfo":{"$classname":"EvneDor.Store.FlashSales.NotificationInformation","Message":"Half price!","MediaURL":"dialog.png"},
				"BannerInfo":{"$classname":"EvneDor.Store.FlashSales.BannerInformation","Message":"Sale","MediaURL":"banner.png"}}
				"""));

			// StartTime and EndTime are longs; their values exceed int range (2147483647), so they
			// must not be narrowed.
			Assert.Equal((9, true, "Weekend", 1, 2, 1700000000000L, 1700000360000L, 4, 30), (sale.FlashSaleId, sale.SaleEnabled, sale.Name, sale.OriginalItemId, sale.Priority, sale.StartTime, sale.EndTime, sale.RecurrenceTotal, sale.ClientDelay));
			// Restrictions, Costs and Rewards each hold exactly one entry of the named type.
			Assert.IsType<FlashSalesRestriction>(Assert.Single(sale.Restrictions));
			Assert.Equal(50, Assert.IsType<CoinPackage>(Assert.Single(sale.Costs)).Coins);
			Assert.Equal(8, Assert.IsType<GemRewardPackage>(Assert.Single(sale.Rewards)).Gems);
			Assert.Equal(("Half price!", "dialog.png"), (sale.DialogInfo.Message, sale.DialogInfo.MediaURL));
			Assert.Equal(("Sale", "banner.png"), (sale.BannerInfo.Message, sale.BannerInfo.MediaURL));

			// This response uses lower-camel field names, which map as written. The dates stay
			// plain strings.
			SalesDataResponse sales = Reply<SalesDataResponse>("""
				{"r":[{"$classname":"EvneDor.CallToAction.CallToAction.SalesDataResponse","sales":[{"$classname":"EvneDor.CallToAction.CallToAction.SalesData",
				"itemID":"bag","startDate":"2026-12-01","endDate":"2026-12-08","repeatWeekly":true,"additionalData":"x"}]}]}
				""");
			SalesData data = Assert.Single(sales.sales);
			// All five SalesData fields must survive the trip unchanged.
			Assert.Equal(("bag", "2026-12-01", "2026-12-08", true, "x"), (data.itemID, data.startDate, data.endDate, data.repeatWeekly, data.additionalData));
		}
	}
}
