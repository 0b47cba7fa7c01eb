/*
 * Holds an upgrade Level and is the base of types such as RocketUpgrade and MagnetUpgrade. Level
 * is deserialised as a plain number, then Encrypt stores it encoded under a random int key, and it
 * is read and written back through decryptedLevel.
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
	public partial class GenericUpgrade : StoreRewardPackage {

		public int Level;
		/// <summary>
		/// Private, so subclasses cannot reach it and use the inherited Encrypt and decryptedLevel
		/// instead.
		/// </summary>
		int pKey;
		
		public GenericUpgrade() {
		}
		
        protected override void SerialiseMembers(Dictionary<string, object> json) {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.MiderelTrollRace2.StoreItems.GenericUpgrade";
			json["Level"] = Level;
        }

        public override void Deserialise(Dictionary<string, object> json) {
			Level = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "Level");
            base.Deserialise(json);
		}
        
	}


	public partial class GenericUpgrade {
		
		public override void Encrypt()
		{
			pKey = EvneDor.Store.Core.StoreDataEncrypter.RandomKey_Int();
			// This assignment runs the setter, so Level ends up as StoreDataEncrypter.Encrypt of
			// its previous value with the new key.
			decryptedLevel = Level;
		}
	
		public int decryptedLevel {
			get {
				return EvneDor.Store.Core.StoreDataEncrypter.Decrypt(Level, pKey);
			}
			set {
				Level = EvneDor.Store.Core.StoreDataEncrypter.Encrypt(value, pKey);
			}
		}
	}

}
