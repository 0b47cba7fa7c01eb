/*
 * Holds one leaderboard row: a user, a score, an IsMe flag and a Texture2D image. Only the first
 * three pass through the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using EvneDor;
using EvneDor.Leaderboards.Friend;
using EvneDor.UserAccount.Account;
using EvneDor.UserAccount.Common;
using EvneDor.UserAccount.Common.ObjectData;
using EvneDor.Leaderboards.Friend.RunTime;
using EvneDor.Leaderboards.Standard;
using EvneDor.Localisation.Core;
using FullSerializer;
using EvneDorTriggerResponse.Leaderboards.Standard;

namespace EvneDor.Leaderboards.Standard {
	public class LeaderboardEntry : SelnoRelObject {

		public BasicSocialUserInformation User;
		public int Score;
		public bool IsMe;
		/// <summary>
		/// Not written by SerialiseMembers nor read by Deserialise, so after deserialising it keeps
		/// its prior value, which is null on a new instance.
		/// </summary>
		public Texture2D Image;
		
		public LeaderboardEntry() {
		}
		
        protected override void SerialiseMembers(Dictionary<string, object> json) {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Leaderboards.Standard.LeaderboardEntry";
			json["User"] = User;
			json["Score"] = Score;
			json["IsMe"] = IsMe;
        }

        public override void Deserialise(Dictionary<string, object> json) {
			// The object from ConvertObject is cast explicitly. A result of an unrelated type
			// throws InvalidCastException, while null passes the cast unchanged.
			User = (BasicSocialUserInformation)EvneDorTools.ConvertObject(SafeDeserialisation.GetValueOrDefault<Dictionary<string,object>>(json, "User"));
			Score = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "Score");
			IsMe = SafeDeserialisation.GetValueOrDefault<bool>(json, "IsMe");
            base.Deserialise(json);
		}
        
	}

}
