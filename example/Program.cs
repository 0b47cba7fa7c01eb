// The example plays the Unity host for the SDK, and no more: it sets the data folder, builds the
// "scene", runs frames and one pause, and prints what came back from the server stand-in.
//   Example <endpoint> <encryption key>      (run.sh starts the stand-in and runs this)
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using EvneDor;
using EvneDor.Analytics.Manager;
using EvneDor.Leaderboards.Standard;
using EvneDor.MiderelTrollRace2.StoreItems;
using EvneDor.MiniJSON;
using EvneDor.StaticDataAPI.StaticDataManager;
using EvneDor.Store.Core;
using UnityEngine;

public static class Example
{
	private static void PlayUntil(Func<bool> done, double seconds = 10)
	{
		for (DateTime giveUp = DateTime.UtcNow.AddSeconds(seconds); !done() && DateTime.UtcNow < giveUp; Thread.Sleep(10))
			UnityEngine.Host.RunFrame();
	}

	public static void Main(string[] args)
	{
		List<string> endpoints = new List<string> { args[0] };
		Application.dataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "selnorel-example")).FullName;

		// The game registers its selnorelter; its connectivity monitor opens a session.
		AuthenticatedSelnoRelter selnorelter = new AuthenticatedSelnoRelter(endpoints, new BasicSelnoRelter.Options());
		selnorelter.EncryptionKey = args[1];
		SelnoRelterManager.Instance["main"] = selnorelter;

		// A StaticDataManager in the scene, its fields set as the scene would set them.
		StaticDataManager staticData = new GameObject("StaticData").AddComponent<StaticDataManager>();
		foreach ((string field, object value) in new (string, object)[] { ("m_ManagerName", "items"), ("m_DocumentName", "items"), ("m_SelnoRelterName", "main"), ("m_UpdateRequestOnStart", true) })
			typeof(StaticDataManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(staticData, value);

		AnalyticsManager.Initialise("1.0", "example-user", endpoints.ToArray(), 30);
		PlayUntil(() => selnorelter.Session != null);

		GetStoreFronts store = new GetStoreFronts();
		GetLeaderboard leaderboard = new GetLeaderboard { LeaderboardKey = "weekly", UserBuffer = 5 };
		selnorelter.Send(new SelnoRelRequest[] { store, leaderboard }, null);
		PlayUntil(() => store.selnorelResponse != null && leaderboard.selnorelResponse != null && staticData.Data.GetCachedStaticData().TimeStamp > 0);

		// Half a second of frames after each step, for the event and the session end to go out.
		AnalyticsManager.LogEvent("store_opened", new Dictionary<string, object> { ["items"] = 2 });
		PlayUntil(() => false, 0.5);
		UnityEngine.Host.SendApplicationPause(true);
		PlayUntil(() => false, 0.5);
		UnityEngine.Host.SendApplicationPause(false);

		foreach (StoreFront front in ((GetStoreFrontsResponse)store.selnorelResponse).StoreFronts)
		{
			front.Encrypt();
			foreach (StoreItem item in front.Items)
			{
				foreach (StoreCostPackage cost in item.Costs)
				{
					InAppPurchaseCost iap = cost as InAppPurchaseCost;
					CoinPackage coins = cost as CoinPackage;
					Console.WriteLine("store " + front.Name + ": " + item.Name + " costs "
						+ (iap != null ? "in-app product " + iap.decryptediOS + " (stored scrambled as " + Json.Serialize(iap.iOS) + ")"
						: coins != null ? coins.decryptedCoins + " coins (stored scrambled as " + coins.Coins + ")" : cost.GetType().Name));
				}
			}
		}
		foreach (LeaderboardEntry entry in ((GetLeaderboardResponse)leaderboard.selnorelResponse).Entries)
			Console.WriteLine("leaderboard weekly: " + entry.User.Name + " " + entry.Score);
		Console.WriteLine("static data items: " + Json.Serialize(staticData.Data.GetCachedStaticData().Data));
		Console.WriteLine("session id: " + selnorelter.Session.SessionId);
		Console.WriteLine("anonymous identifier: " + AnonymousIdentifierManager.AnonymousIdentifier + (AnonymousIdentifierManager.AnonymousIdentifierIsProvisional ? " (provisional)" : " (confirmed)"));
		UnityEngine.Host.Quit();
	}
}
