/*
 * Holds a leaderboard response of LeaderboardEntry rows and a PersonalPositionEstimate integer.
 * Both are copied to and from a dictionary alongside the SelnoRelResponse keys.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using EvneDor;
using EvneDor.Leaderboards.Friend;
using EvneDor.UserAccount.Account;
using EvneDor.UserAccount.Common.ObjectData;
using EvneDor.Leaderboards.Friend.RunTime;
using EvneDor.Leaderboards.Standard;
using EvneDor.Localisation.Core;
using FullSerializer;
using EvneDorTriggerResponse.Leaderboards.Standard;

namespace EvneDor.Leaderboards.Standard {
	public class GetLeaderboardResponse : SelnoRelResponse {

		public LeaderboardEntry[] Entries;
		public int PersonalPositionEstimate;
		
		public GetLeaderboardResponse() {
		}
		
        protected override void SerialiseMembers(Dictionary<string, object> json) {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Leaderboards.Standard.GetLeaderboardResponse";
			json["Entries"] = Entries;
			json["PersonalPositionEstimate"] = PersonalPositionEstimate;
        }

        public override void Deserialise(Dictionary<string, object> json) {
			// Entries is built in three steps: the raw List<object> from the dictionary, an object
			// array from SafelyToArray, then a typed LeaderboardEntry array from ConvertArray.
			Entries = EvneDorTools.ConvertArray<LeaderboardEntry>( SafeDeserialisation.SafelyToArray<object>(SafeDeserialisation.GetValueOrDefault<List<object>>(json, "Entries")));
			// The long-to-int cast wraps rather than throws unless the build enables checked
			// arithmetic.
			PersonalPositionEstimate = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "PersonalPositionEstimate");
            base.Deserialise(json);
		}
        
	}

}
