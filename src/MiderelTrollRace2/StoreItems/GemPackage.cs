/*
 * Holds a gem amount for a store cost package. Deserialise assigns the plain number, and Encrypt
 * later draws a random int key and re-encodes Gems, so the field holds the encoded form from then
 * on.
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
	public partial class GemPackage : StoreCostPackage {

		public int Gems;
		/// <summary>
		/// Set only by Encrypt and not serialised.
		/// </summary>
		int pKey;
		
		public GemPackage() {
		}
		
        protected override void SerialiseMembers(Dictionary<string, object> json) {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.MiderelTrollRace2.StoreItems.GemPackage";
			json["Gems"] = Gems;
        }

        public override void Deserialise(Dictionary<string, object> json) {
			Gems = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "Gems");
            base.Deserialise(json);
		}
        
	}


	public partial class GemPackage {
		
		public override void Encrypt()
		{
			pKey = EvneDor.Store.Core.StoreDataEncrypter.RandomKey_Int();
			decryptedGems = Gems;
		}
	
		/// <summary>
		/// Every read and write goes through StoreDataEncrypter with the current pKey. No plain
		/// copy of the amount is kept.
		/// </summary>
		public int decryptedGems {
			get {
				return EvneDor.Store.Core.StoreDataEncrypter.Decrypt(Gems, pKey);
			}
			set {
				Gems = EvneDor.Store.Core.StoreDataEncrypter.Encrypt(value, pKey);
			}
		}
	}

}
