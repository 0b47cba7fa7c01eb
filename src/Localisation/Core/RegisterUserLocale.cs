/*
 * Carries a request with a time zone offset and a language code, serialised on top of the
 * SelnoRelRequest keys.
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
using EvneDorTriggerResponse.Localisation.Core;

namespace EvneDor.Localisation.Core {
	public class RegisterUserLocale : SelnoRelRequest {

		/// <summary>
		/// Kept as long on both sides, so unlike the int fields of the other types it is read back
		/// without a narrowing cast.
		/// </summary>
		public long TimeZoneOffset;
		public string LanguageCode;
		
		public RegisterUserLocale() {
		}
		
        protected override void SerialiseMembers(Dictionary<string, object> json) {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Localisation.Core.RegisterUserLocale";
			json["TimeZoneOffset"] = TimeZoneOffset;
			json["LanguageCode"] = LanguageCode;
        }

        public override void Deserialise(Dictionary<string, object> json) {
			TimeZoneOffset = SafeDeserialisation.GetValueOrDefault<long>(json, "TimeZoneOffset");
			// No format check is made on the language code.
			LanguageCode = SafeDeserialisation.GetValueOrDefault<string>(json, "LanguageCode");
            base.Deserialise(json);
		}
        
	}

}
