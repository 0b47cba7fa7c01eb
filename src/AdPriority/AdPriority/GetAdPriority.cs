/*
 * Request for ad priority data for one platform, carrying a data version and a void-responses flag
 * that is on by default; it round-trips these three fields through the same dictionary form as the
 * other request classes.
 */
using System.Collections.Generic;
using EvneDor;

namespace EvneDor.AdPriority.AdPriority
{
	public class GetAdPriority : SelnoRelRequest
	{
		public string Platform;
		/// <summary>
		/// Stays -1 unless the caller sets it, matching the response's starting DataVersion.
		/// </summary>
		public int DataVersion = -1;
		public int UseVoidResponses = 1;

		public GetAdPriority(string platform) {
			Platform = platform;
		}

		protected override void SerialiseMembers (Dictionary<string, object> json)
		{
			base.SerialiseMembers (json);

			json ["$classname"] = "EvneDor.AdPriority.AdPriority.GetAdPriority";
			json ["Platform"] = Platform;
			json ["DataVersion"] = DataVersion;
			json ["UseVoidResponses"] = UseVoidResponses;
		}

		public override void Deserialise (Dictionary<string, object> json)
		{
			Platform = json.GetValueOrDefault<string> ("Platform");
			DataVersion = (int)json.GetValueOrDefault<long> ("DataVersion");
			UseVoidResponses = (int)json.GetValueOrDefault<long>("UseVoidResponses");
			base.Deserialise(json);
		}
	}
}
