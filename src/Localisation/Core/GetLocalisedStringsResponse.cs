/*
 * Holds a localised strings response as two string arrays, StringNames and Values, each stored
 * under its own dictionary key.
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
	public class GetLocalisedStringsResponse : SelnoRelResponse {

		public string[] StringNames;
		public string[] Values;
		
		public GetLocalisedStringsResponse() {
		}
		
        protected override void SerialiseMembers(Dictionary<string, object> json) {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Localisation.Core.GetLocalisedStringsResponse";
			json["StringNames"] = StringNames;
			json["Values"] = Values;
        }

        public override void Deserialise(Dictionary<string, object> json) {
			// Both arrays pass separately through GetValueOrDefault, SafelyToArray and
			// ConvertArray<string>. Nothing here checks that they have equal length or that index
			// i in one belongs with index i in the other.
			StringNames = EvneDorTools.ConvertArray<string>( SafeDeserialisation.SafelyToArray<object>(SafeDeserialisation.GetValueOrDefault<List<object>>(json, "StringNames")));
			Values = EvneDorTools.ConvertArray<string>( SafeDeserialisation.SafelyToArray<object>(SafeDeserialisation.GetValueOrDefault<List<object>>(json, "Values")));
            base.Deserialise(json);
		}
        
	}

}
