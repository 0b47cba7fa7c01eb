/*
 * A store reward package made of named craftables with counts, adding a Parts array to the base
 * package fields.
 */
using System.Collections.Generic;
using EvneDor.Store.Core;
using EvneDor;

namespace EvneDor.Arnold.StoreItems
{
	public class CraftableSpecificRewardPackage : StoreRewardPackage
	{
		public CraftableSpecific[] Parts;

		public CraftableSpecificRewardPackage() {
		}

		protected override void SerialiseMembers(Dictionary<string, object> json) {
			base.SerialiseMembers (json);

			json["$classname"] = "EvneDor.Arnold.StoreItems.CraftableSpecificRewardPackage";
			json["Parts"] = Parts;
		}

		public override void Deserialise (Dictionary<string, object> json)
		{
			// Same route as CraftableRewardPackage: the bridge builds CraftableSpecific objects
			// from the list, the array is then typed, and the base reads its own fields.
			Parts = SelnoRelFullSerialiserBridge.Deserialise(typeof(CraftableSpecific),
				json.GetValueOrDefault<List<object>>("Parts")).ConvertArray<CraftableSpecific>();
			base.Deserialise (json);
		}
	}
}
