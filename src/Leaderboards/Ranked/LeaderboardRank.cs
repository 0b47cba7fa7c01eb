/*
 * Holds one element of GetRankedLeaderboardResponse.Ranks: a LeaderboardEntry array plus RankIndex
 * and RankBoundary integers. It moves to and from a dictionary like the other SelnoRelObject
 * types.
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
using EvneDorTriggerResponse.Leaderboards.Ranked;

namespace EvneDor.Leaderboards.Ranked {
	public class LeaderboardRank : SelnoRelObject {

		public LeaderboardEntry[] Entries;
		public int RankIndex;
		public int RankBoundary;
		
		public LeaderboardRank() {
		}
		
        protected override void SerialiseMembers(Dictionary<string, object> json) {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Leaderboards.Ranked.LeaderboardRank";
			// The array reference itself goes into the dictionary, while Deserialise reads a
			// List<object> under the same key, so the written and the read shapes differ.
			json["Entries"] = Entries;
			json["RankIndex"] = RankIndex;
			json["RankBoundary"] = RankBoundary;
        }

        public override void Deserialise(Dictionary<string, object> json) {
			Entries = EvneDorTools.ConvertArray<LeaderboardEntry>( SafeDeserialisation.SafelyToArray<object>(SafeDeserialisation.GetValueOrDefault<List<object>>(json, "Entries")));
			// Both integers are read as long and narrowed to int.
			RankIndex = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "RankIndex");
			RankBoundary = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "RankBoundary");
            base.Deserialise(json);
		}
        
	}

}
