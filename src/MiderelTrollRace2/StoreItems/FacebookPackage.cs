/*
 * Defines a StoreCostPackage type with no fields of its own. Its serialised form is the base's
 * keys with "$classname" replaced by this type's name.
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
using EvneDor.Store.Core;
using FullSerializer;
using EvneDorTriggerResponse.MiderelTrollRace2.StoreItems;

namespace EvneDor.MiderelTrollRace2.StoreItems {
	public class FacebookPackage : StoreCostPackage {

		
		public FacebookPackage() {
		}
		
        protected override void SerialiseMembers(Dictionary<string, object> json) {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.MiderelTrollRace2.StoreItems.FacebookPackage";
        }

        /// <summary>
        /// Reads nothing itself; the dictionary is handed straight to StoreCostPackage.Deserialise.
        /// </summary>
        public override void Deserialise(Dictionary<string, object> json) {
            base.Deserialise(json);
		}
        
	}

}
