/*
 * Holds two string references, ItemRef and StoreRef, for a reward package. Deserialise stores them
 * plain, then Encrypt draws one random string key and re-encodes both fields with it, after which
 * the decrypted properties read and write through StoreDataEncrypter.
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
	public partial class ItemReferenceReward : StoreRewardPackage {

		public string ItemRef;
		public string StoreRef;
		/// <summary>
		/// A string key, unlike the int keys of the numeric packages, and one key shared by both
		/// fields.
		/// </summary>
		string pKey;
		
		public ItemReferenceReward() {
		}
		
        protected override void SerialiseMembers(Dictionary<string, object> json) {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.MiderelTrollRace2.StoreItems.ItemReferenceReward";
			json["ItemRef"] = ItemRef;
			json["StoreRef"] = StoreRef;
        }

        public override void Deserialise(Dictionary<string, object> json) {
			ItemRef = SafeDeserialisation.GetValueOrDefault<string>(json, "ItemRef");
			StoreRef = SafeDeserialisation.GetValueOrDefault<string>(json, "StoreRef");
            base.Deserialise(json);
		}
        
	}


	public partial class ItemReferenceReward {		
		
		public override void Encrypt()
		{
			// The key is drawn before either setter runs because both setters encode with pKey.
			// Each right-hand side reads its field before that field's setter overwrites it.
			pKey = EvneDor.Store.Core.StoreDataEncrypter.RandomKey_String(16);
			decryptedItemRef = ItemRef;
			decryptedStoreRef = StoreRef;
		}
	
		public string decryptedItemRef {
			get {
				return EvneDor.Store.Core.StoreDataEncrypter.Decrypt(ItemRef, pKey);
			}
			set {
				ItemRef = EvneDor.Store.Core.StoreDataEncrypter.Encrypt(value, pKey);
			}
		}
	
		public string decryptedStoreRef {
			get {
				return EvneDor.Store.Core.StoreDataEncrypter.Decrypt(StoreRef, pKey);
			}
			set {
				StoreRef = EvneDor.Store.Core.StoreDataEncrypter.Encrypt(value, pKey);
			}
		}
	}

}
