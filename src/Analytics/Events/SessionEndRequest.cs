/*
 * Tells the server that a session has ended, giving the session id and the end time;
 * AnalyticsManager sends it when the app pauses.
 */
using System.Collections.Generic;
using EvneDor;

namespace EvneDor.Analytics.Events
{
	public class SessionEndRequest : SelnoRelRequest
	{
		public string SessionId;
		/// <summary>
		/// Unix-epoch milliseconds, the same value AnalyticsManager keeps so it can decide on
		/// resume whether the session can be reused.
		/// </summary>
		public long Timestamp;

		public SessionEndRequest ()
		{
		}

		protected override void SerialiseMembers (Dictionary<string, object> json)
		{
			base.SerialiseMembers (json);

			json ["$classname"] = "EvneDor.Analytics.Events.SessionEndRequest";
			json ["SessionId"] = SessionId;
			json ["Timestamp"] = Timestamp;
		}

		public override void Deserialise (Dictionary<string, object> json)
		{
			SessionId = json.GetValueOrDefault<string> ("SessionId");
			Timestamp = json.GetValueOrDefault<long> ("Timestamp");
			base.Deserialise (json);
		}
	}
}
