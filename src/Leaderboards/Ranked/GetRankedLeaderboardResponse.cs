/*
 * Holds a response made of LeaderboardRank objects and copies it to and from a dictionary.
 * SelnoRelResponse handles its own keys through the base calls.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using EvneDor;
using EvneDor.Leaderboards.Friend;
using EvneDor.UserAccount.Account;
using EvneDor.UserAccount.Common.ObjectData;
using EvneDor.Leaderboards.Friend.RunTime;
using EvneDor.Leaderboards.Ranked;
using EvneDor.Leaderboards.Standard;
using EvneDor.Localisation.Core;
using FullSerializer;
using EvneDorTriggerResponse.Leaderboards.Ranked;

namespace EvneDor.Leaderboards.Ranked {
	public class GetRankedLeaderboardResponse : SelnoRelResponse {

		public LeaderboardRank[] Ranks;
		
		public GetRankedLeaderboardResponse() {
		}
		
        protected override void SerialiseMembers(Dictionary<string, object> json) {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Leaderboards.Ranked.GetRankedLeaderboardResponse";
			json["Ranks"] = Ranks;
        }

        public override void Deserialise(Dictionary<string, object> json) {
			// "Ranks" is fetched as a List<object> and turned into an object array by
			// SafelyToArray. ConvertArray then converts it element by element to LeaderboardRank,
			// and the base reads its keys afterwards.
			Ranks = EvneDorTools.ConvertArray<LeaderboardRank>( SafeDeserialisation.SafelyToArray<object>(SafeDeserialisation.GetValueOrDefault<List<object>>(json, "Ranks")));
            base.Deserialise(json);
		}
        
	}

}
