/*
 * Asks the server to open an analytics session, sending the client version, platform name, user id
 * and start time; the reply is read as a SessionIdResponse.
 */
using System.Collections.Generic;
using EvneDor;

namespace EvneDor.Analytics.Events
{
	public class SessionStartRequest : SelnoRelRequest
	{
		public string ClientVersion;
		public string ClientPlatform;
		public string UserId;
		/// <summary>
		/// Unix-epoch milliseconds at the moment the request is built; AnalyticsManager fills all
		/// four fields before sending.
		/// </summary>
		public long StartTime;

		public SessionStartRequest ()
		{
		}

		protected override void SerialiseMembers (Dictionary<string, object> json)
		{
			base.SerialiseMembers (json);

			json ["$classname"] = "EvneDor.Analytics.Events.SessionStartRequest";
			json ["ClientVersion"] = ClientVersion;
			json ["ClientPlatform"] = ClientPlatform;
			json ["UserId"] = UserId;
			json ["StartTime"] = StartTime;
		}

		public override void Deserialise (Dictionary<string, object> json)
		{
			ClientVersion = json.GetValueOrDefault<string> ("ClientVersion");
			ClientPlatform = json.GetValueOrDefault<string> ("ClientPlatform");
			UserId = json.GetValueOrDefault<string> ("UserId");
			StartTime = json.GetValueOrDefault<long> ("StartTime");
			base.Deserialise (json);
		}
	}
}
