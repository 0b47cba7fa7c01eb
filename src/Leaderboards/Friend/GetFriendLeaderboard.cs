/*
 * Carries a leaderboard request whose three fields all live in GetLeaderboard. Its dictionary form
 * differs from that base and from GetRankedLeaderboard only in the "$classname" it writes.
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
using EvneDorTriggerResponse.Leaderboards.Friend;

namespace EvneDor.Leaderboards.Friend {
	public class GetFriendLeaderboard : GetLeaderboard {

		
		public GetFriendLeaderboard() {
		}
		
        /// <summary>
        /// The base call runs first, through GetLeaderboard down to SelnoRelRequest, so the
        /// "$classname" set here is the last one written. The three fields are then written again
        /// with unchanged values.
        /// </summary>
        protected override void SerialiseMembers(Dictionary<string, object> json) {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Leaderboards.Friend.GetFriendLeaderboard";
			json["LeaderboardKey"] = LeaderboardKey;
			json["UserBuffer"] = UserBuffer;
			json["Ascending"] = Ascending;
        }

        public override void Deserialise(Dictionary<string, object> json) {
			LeaderboardKey = SafeDeserialisation.GetValueOrDefault<string>(json, "LeaderboardKey");
			UserBuffer = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "UserBuffer");
			Ascending = SafeDeserialisation.GetValueOrDefault<bool>(json, "Ascending");
            base.Deserialise(json);
		}
        
	}

}
