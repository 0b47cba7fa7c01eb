/*
 * A store reward package whose parts are craftable possibilities; it adds a Parts array to the
 * base package fields.
 */
using System.Collections.Generic;
using EvneDor.Store.Core;
using EvneDor;

namespace EvneDor.Arnold.StoreItems
{
	public class CraftableRewardPackage : StoreRewardPackage
	{
		public CraftablePossibility[] Parts;

		public CraftableRewardPackage() {
		}

		protected override void SerialiseMembers(Dictionary<string, object> json) {
			base.SerialiseMembers (json);

			json["$classname"] = "EvneDor.Arnold.StoreItems.CraftableRewardPackage";
			json["Parts"] = Parts;
		}

		public override void Deserialise (Dictionary<string, object> json)
		{
			// The bridge turns each element of the Parts list into a CraftablePossibility, and the
			// result is then converted to a typed array; base fields are read afterwards.
			Parts = SelnoRelFullSerialiserBridge.Deserialise(typeof(CraftablePossibility),
				json.GetValueOrDefault<List<object>>("Parts")).ConvertArray<CraftablePossibility>();
			base.Deserialise (json);
		}
	}
}
