/*
 * Holds a response with an int array named Ranks and an OwnScore integer. They are written to and
 * read from a dictionary on top of the SelnoRelResponse keys.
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
	public class GetRanksListResponse : SelnoRelResponse {

		public int[] Ranks;
		public int OwnScore;
		
		public GetRanksListResponse() {
		}
		
        protected override void SerialiseMembers(Dictionary<string, object> json) {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Leaderboards.Ranked.GetRanksListResponse";
			json["Ranks"] = Ranks;
			json["OwnScore"] = OwnScore;
        }

        public override void Deserialise(Dictionary<string, object> json) {
			Ranks = EvneDorTools.ConvertArray<int>( SafeDeserialisation.SafelyToArray<object>(SafeDeserialisation.GetValueOrDefault<List<object>>(json, "Ranks")));
			// Read as long and narrowed to int. In an unchecked context only the low 32 bits
			// survive, so 4294967297 (2^32 + 1) would become 1.
			OwnScore = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "OwnScore");
            base.Deserialise(json);
		}
        
	}

}
