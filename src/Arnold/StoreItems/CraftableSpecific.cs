/*
 * Names one craftable and a count of it, serialised as a part of CraftableSpecificRewardPackage.
 */
using System.Collections.Generic;
using EvneDor;

namespace EvneDor.Arnold.StoreItems
{
	public class CraftableSpecific : EvneDorSerialisable
	{
		public string CraftableName;
		public int Count;

		public CraftableSpecific() {
		}

		protected override void SerialiseMembers(Dictionary<string, object> json) {
			base.SerialiseMembers (json);

			json["$classname"] = "EvneDor.Arnold.StoreItems.CraftableSpecific";
			json["CraftableName"] = CraftableName;
			json["Count"] = Count;
		}

		public override void Deserialise (Dictionary<string, object> json)
		{
			this.CraftableName = json.GetValueOrDefault<string>("CraftableName");
			// Count arrives as long and is narrowed to int.
			this.Count = ((int)json.GetValueOrDefault<long>("Count"));
			base.Deserialise (json);
		}
	}
}
