/*
 * Holds a Tag string for a reward package. Deserialise stores it plain, Encrypt draws a random
 * string key from RandomKey_String(16) and re-encodes Tag, and decryptedTag passes Tag and that
 * key through StoreDataEncrypter on each access.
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
	public partial class ObjectTagRewardPackage : StoreRewardPackage {

		public string Tag;
		/// <summary>
		/// Private and not serialised, so a Tag written out after Encrypt carries its encoded form
		/// without the key.
		/// </summary>
		string pKey;
		
		public ObjectTagRewardPackage() {
		}
		
        protected override void SerialiseMembers(Dictionary<string, object> json) {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.MiderelTrollRace2.StoreItems.ObjectTagRewardPackage";
			// Writes Tag as stored, which is the encoded form if Encrypt has run.
			json["Tag"] = Tag;
        }

        public override void Deserialise(Dictionary<string, object> json) {
			Tag = SafeDeserialisation.GetValueOrDefault<string>(json, "Tag");
            base.Deserialise(json);
		}
        
	}


	public partial class ObjectTagRewardPackage {		
		
		public override void Encrypt()
		{
			pKey = EvneDor.Store.Core.StoreDataEncrypter.RandomKey_String(16);
			decryptedTag = Tag;
		}
	
		public string decryptedTag {
			get {
				return EvneDor.Store.Core.StoreDataEncrypter.Decrypt(Tag, pKey);
			}
			set {
				Tag = EvneDor.Store.Core.StoreDataEncrypter.Encrypt(value, pKey);
			}
		}
	}

}
