/*
 * Carries the ad priority reply: a data version, every provider name, the sectors, a video reward
 * value, a flags string and per-provider tiers. Deserialise rebuilds the arrays from parsed lists,
 * and GetProviderTier maps a provider name to its tier, falling back to 1.
 */
using System;
using System.Collections.Generic;
using EvneDor;

namespace EvneDor.AdPriority.AdPriority
{
	public class GetAdPriorityResponse : SelnoRelResponse
	{
		/// <summary>
		/// Starts at -1 and, like the arrays below, keeps its initial value until Deserialise
		/// overwrites it.
		/// </summary>
		public int DataVersion = -1;
		public string[] AllProviders = new string[0];
		public AdSector[] Sectors = new AdSector[0];
		public int VideoReward;
		public string AdFlags;
		/// <summary>
		/// Has no initialiser, so it is null on a fresh instance; GetProviderTier treats null as no
		/// tiers.
		/// </summary>
		public ProviderTier[] ProviderTiers;

		public GetAdPriorityResponse() {
		}

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);

			json["$classname"] = "EvneDor.AdPriority.AdPriority.GetAdPriorityResponse";
			json["DataVersion"] = DataVersion;
			json["AllProviders"] = AllProviders;
			json["Sectors"] = Sectors;
			json["VideoReward"] = VideoReward;
			json["AdFlags"] = AdFlags;
			json["ProviderTiers"] = ProviderTiers;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			DataVersion = (int)json.GetValueOrDefault<long>("DataVersion");
			AllProviders = json.GetValueOrDefault<List<object>>("AllProviders").SafelyToArray<object>().ConvertArray<string>();
			Sectors = json.GetValueOrDefault<List<object>>("Sectors").SafelyToArray<object>().ConvertArray<AdSector>();
			VideoReward = (int) json.GetValueOrDefault<long> ("VideoReward");
			AdFlags = json.GetValueOrDefault<string> ("AdFlags");

			// Each list element is converted into a ProviderTier, which reads provider and tier
			// from its own dictionary.
			ProviderTiers = json.GetValueOrDefault<List<object>>("ProviderTiers").SafelyToArray<object>().ConvertArray<ProviderTier>();
			base.Deserialise(json);
		}

		// Data schema migration could occur at the client level. Attempt to not have it.
		// The idea of graceful failover for serialisation would help us here 
		public int GetProviderTier(string lProvider){

			// Default tier for all if ProviderTiers is not in place
			if (this.ProviderTiers != null){
				
				// Scans in order and returns the first match, ignoring case: with tiers
				// [{AdMob,2}], "admob" gives 2.
				for (int k = 0; k < ProviderTiers.Length; k++) {
					if (ProviderTiers[k].provider.Equals(lProvider,StringComparison.OrdinalIgnoreCase)) {
						return ProviderTiers[k].tier;
					}
				}
			}
			// No tiers, or no matching provider, gives tier 1, e.g. "Unity" against [{AdMob,2}]
			// returns 1.
			return 1;
		}
	}

	public class ProviderTier : SelnoRelObject {
		public string provider;
		public int tier;

		public ProviderTier() {
		}

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);

			json["$classname"] = "EvneDor.AdPriority.AdPriority.ProviderTier";
			json["provider"] = provider;
			json["tier"] = tier;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			this.provider = json.GetValueOrDefault<string>("provider");
			this.tier = (int) json.GetValueOrDefault<long>("tier");
			base.Deserialise(json);
		}

	}
}
