/*
 * Holds a token amount for a store cost package. Deserialise stores the plain number, Encrypt
 * draws a random int key and re-encodes Tokens, and decryptedTokens passes Tokens and that key
 * through StoreDataEncrypter on every access.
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
	public partial class TokenPackage : StoreCostPackage {

		public int Tokens;
		/// <summary>
		/// Set only by Encrypt and private, so it is not part of the dictionary and stays on this
		/// instance.
		/// </summary>
		int pKey;
		
		public TokenPackage() {
		}
		
        protected override void SerialiseMembers(Dictionary<string, object> json) {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.MiderelTrollRace2.StoreItems.TokenPackage";
			json["Tokens"] = Tokens;
        }

        public override void Deserialise(Dictionary<string, object> json) {
			Tokens = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "Tokens");
            base.Deserialise(json);
		}
        
	}


	public partial class TokenPackage {		
		
		public override void Encrypt()
		{
			pKey = EvneDor.Store.Core.StoreDataEncrypter.RandomKey_Int();
			// The key must exist before this line because the setter it runs encodes the current
			// Tokens with pKey.
			decryptedTokens = Tokens;
		}
	
		public int decryptedTokens {
			get {
				return EvneDor.Store.Core.StoreDataEncrypter.Decrypt(Tokens, pKey);
			}
			set {
				Tokens = EvneDor.Store.Core.StoreDataEncrypter.Encrypt(value, pKey);
			}
		}
	}

}
