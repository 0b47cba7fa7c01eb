/*
 * Holds a count for reward packages and is the base of ScoreMultiplierBooster and
 * SkateboardRewardPackage. Deserialise stores Count plain, Encrypt draws a random int key and
 * re-encodes Count, and decryptedCount reads and writes through StoreDataEncrypter with that key.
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
	public partial class GenericRewardPackage : StoreRewardPackage {

		public int Count;
		int pKey;
		
		public GenericRewardPackage() {
		}
		
        protected override void SerialiseMembers(Dictionary<string, object> json) {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.MiderelTrollRace2.StoreItems.GenericRewardPackage";
			json["Count"] = Count;
        }

        public override void Deserialise(Dictionary<string, object> json) {
			Count = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "Count");
            base.Deserialise(json);
		}
        
	}


	public partial class GenericRewardPackage {
		
		public override void Encrypt()
		{
			pKey = EvneDor.Store.Core.StoreDataEncrypter.RandomKey_Int();
			// Treats Count as plain input, so it expects the value as deserialised. A second call
			// would hand the already encoded Count to the setter under a new key.
			decryptedCount = Count;
		}
	
		public int decryptedCount {
			get {
				return EvneDor.Store.Core.StoreDataEncrypter.Decrypt(Count, pKey);
			}
			set {
				Count = EvneDor.Store.Core.StoreDataEncrypter.Encrypt(value, pKey);
			}
		}
	}

}
