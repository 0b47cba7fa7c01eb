/*
 * Holds a score amount for a store cost package. Deserialise stores it plain, Encrypt picks a
 * random int key and re-encodes Score, and decryptedScore reads and writes through
 * StoreDataEncrypter with that key.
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
	public partial class ScorePackage : StoreCostPackage {

		public int Score;
		int pKey;
		
		public ScorePackage() {
		}
		
        protected override void SerialiseMembers(Dictionary<string, object> json) {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.MiderelTrollRace2.StoreItems.ScorePackage";
			// Whatever Score holds is written, so after Encrypt the dictionary gets the encoded
			// number, not the plain amount.
			json["Score"] = Score;
        }

        public override void Deserialise(Dictionary<string, object> json) {
			// Assigned as read, with no encoding. It stays plain until Encrypt or the
			// decryptedScore setter changes it.
			Score = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "Score");
            base.Deserialise(json);
		}
        
	}


	public partial class ScorePackage {
		
		public override void Encrypt()
		{
			pKey = EvneDor.Store.Core.StoreDataEncrypter.RandomKey_Int();
			decryptedScore = Score;
		}
	
		public int decryptedScore {
			get {
				return EvneDor.Store.Core.StoreDataEncrypter.Decrypt(Score, pKey);
			}
			set {
				Score = EvneDor.Store.Core.StoreDataEncrypter.Encrypt(value, pKey);
			}
		}
	}

}
