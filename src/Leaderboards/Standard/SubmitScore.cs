/*
 * Carries a score submission request with a score, a leaderboard key and an Ascending flag,
 * serialised on top of the SelnoRelRequest keys.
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
	public class SubmitScore : SelnoRelRequest {

		public int Score;
		public string LeaderboardKey;
		public bool Ascending;
		
		public SubmitScore() {
		}
		
        protected override void SerialiseMembers(Dictionary<string, object> json) {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Leaderboards.Standard.SubmitScore";
			json["Score"] = Score;
			json["LeaderboardKey"] = LeaderboardKey;
			json["Ascending"] = Ascending;
        }

        public override void Deserialise(Dictionary<string, object> json) {
			// Score was written as int and comes back as long, so the cast to int restores it for
			// any value in int range.
			Score = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "Score");
			// LeaderboardKey and Ascending use the same dictionary keys as in GetLeaderboard.
			LeaderboardKey = SafeDeserialisation.GetValueOrDefault<string>(json, "LeaderboardKey");
			Ascending = SafeDeserialisation.GetValueOrDefault<bool>(json, "Ascending");
            base.Deserialise(json);
		}
        
	}

}
