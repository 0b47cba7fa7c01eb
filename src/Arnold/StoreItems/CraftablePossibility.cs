/*
 * One possible craftable reward: how many are given, of which rarity, and an upper cap. It is
 * stored as a serialisable part inside CraftableRewardPackage.
 */
using System.Collections.Generic;
using EvneDor;

namespace EvneDor.Arnold.StoreItems
{
	public class CraftablePossibility : EvneDorSerialisable
	{
		public int RewardCount;
		public string Rarity;
		public int MaxCap;

		public CraftablePossibility() {
		}

		protected override void SerialiseMembers(Dictionary<string, object> json) {
			base.SerialiseMembers (json);

			json["$classname"] = "EvneDor.Arnold.StoreItems.CraftablePossibility";
			json["RewardCount"] = RewardCount;
			json["Rarity"] = Rarity;
			json["MaxCap"] = MaxCap;
		}

		public override void Deserialise (Dictionary<string, object> json)
		{
			// Integer fields are read as long from the parsed JSON and narrowed to int.
			this.RewardCount = ((int)json.GetValueOrDefault<long>("RewardCount"));
			this.Rarity = json.GetValueOrDefault<string>("Rarity");
			this.MaxCap = ((int)json.GetValueOrDefault<long>("MaxCap"));
			base.Deserialise (json);
		}
	}
}
