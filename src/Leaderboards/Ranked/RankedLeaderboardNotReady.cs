/*
 * Represents an error type built on SelnoRelError whose serialised data is the inherited message
 * plus its own "$classname".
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
using EvneDorTriggerResponse.Leaderboards.Ranked;

namespace EvneDor.Leaderboards.Ranked {
	public class RankedLeaderboardNotReady : SelnoRelError {

		
		public RankedLeaderboardNotReady() {
		}
		
        protected override void SerialiseMembers(Dictionary<string, object> json) {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Leaderboards.Ranked.RankedLeaderboardNotReady";
			// Written under the lowercase key "message", the same key Deserialise reads back.
			json["message"] = message;
        }

        public override void Deserialise(Dictionary<string, object> json) {
			// message is inherited from SelnoRelError. It is taken from the "message" key here,
			// before the base Deserialise runs.
			message = SafeDeserialisation.GetValueOrDefault<string>(json, "message");
            base.Deserialise(json);
		}
        
	}

}
