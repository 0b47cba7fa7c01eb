/*
 * Defines the leaderboard request whose three fields GetFriendLeaderboard and GetRankedLeaderboard
 * inherit. Every override in that chain calls its base, so each level adds its keys on write and
 * reads them on read in turn.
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
	public class GetLeaderboard : SelnoRelRequest {

		
		/// <summary>
		/// No null or empty check is made on the key, either when writing or when reading.
		/// </summary>
		public string LeaderboardKey;
		/// <summary>
		/// Written as int but read back as long and cast, so a round trip returns the same value
		/// for anything in int range.
		/// </summary>
		public int UserBuffer;
		public bool Ascending;
		
		public GetLeaderboard() {
		}
		
        /// <summary>
        /// Base runs first so this "$classname" wins over SelnoRelRequest's. Subclasses then
        /// overwrite it again.
        /// </summary>
        protected override void SerialiseMembers(Dictionary<string, object> json) {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Leaderboards.Standard.GetLeaderboard";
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
