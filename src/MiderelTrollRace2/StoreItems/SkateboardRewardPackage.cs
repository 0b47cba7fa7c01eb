/*
 * A reward package with no fields beyond GenericRewardPackage. It writes its own "$classname"
 * after the base's keys.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using EvneDor;
using EvneDor.Leaderboards.Friend;
using EvneDor.UserAccount.Account;
using EvneDor.UserAccount.Common.ObjectData;
using EvneDor.Leaderboards.Friend.RunTime;
using EvneDor.Localisation.Core;
using FullSerializer;
using EvneDorTriggerResponse.MiderelTrollRace2.StoreItems;

namespace EvneDor.MiderelTrollRace2.StoreItems {
	public class SkateboardRewardPackage : GenericRewardPackage {

		
		public SkateboardRewardPackage() {
		}
		
        protected override void SerialiseMembers(Dictionary<string, object> json) {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.MiderelTrollRace2.StoreItems.SkateboardRewardPackage";
			// Count was already written by GenericRewardPackage, and this stores the same value
			// under the same key again.
			json["Count"] = Count;
        }

        public override void Deserialise(Dictionary<string, object> json) {
			Count = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "Count");
            base.Deserialise(json);
		}
        
	}

}
