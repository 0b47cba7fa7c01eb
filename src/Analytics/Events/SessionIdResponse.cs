/*
 * Reply to a session start, carrying the session id the server assigned.
 */
using System.Collections.Generic;
using EvneDor;

namespace EvneDor.Analytics.Events
{
	public class SessionIdResponse : SelnoRelResponse
	{
		/// <summary>
		/// AnalyticsManager stores this id for later events; the value "FAS_NULL" means no session
		/// was started.
		/// </summary>
		public string SessionId;

		public SessionIdResponse ()
		{
		}

		protected override void SerialiseMembers (Dictionary<string, object> json)
		{
			base.SerialiseMembers (json);

			json ["$classname"] = "EvneDor.Analytics.Events.SessionIdResponse";
			json ["SessionId"] = SessionId;
		}

		public override void Deserialise (Dictionary<string, object> json)
		{
			SessionId = json.GetValueOrDefault<string> ("SessionId");
			base.Deserialise (json);
		}
	}
}
