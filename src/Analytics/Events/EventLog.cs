/*
 * One analytics event: session id, event key, timestamp and optional parameters. It is sent as a
 * request and also stored one per line in the analytics manager's offline cache. FromJson rebuilds
 * an event from such a line by parsing it and running Deserialise.
 */
using System.Collections.Generic;
using EvneDor;
using EvneDor.MiniJSON;

namespace EvneDor.Analytics.Events
{
	public class EventLog : SelnoRelRequest
	{
		public string SessionId;
		public string EventKey;
		public long Timestamp;
		public Dictionary<string,object> Parameters;

		public EventLog ()
		{
		}

		/// <summary>
		/// Parameters may be left null; AnalyticsManager passes its current session id, which can
		/// still be "FAS_NULL", and a timestamp in Unix-epoch milliseconds.
		/// </summary>
		public EventLog(string lSessionId, long lTimestamp, string lEventKey, Dictionary<string,object> lParameters = null) {
			SessionId = lSessionId;
			Timestamp = lTimestamp;
			EventKey = lEventKey;
			Parameters = lParameters;
		}

		protected override void SerialiseMembers (Dictionary<string, object> json)
		{
			base.SerialiseMembers (json);

			json ["$classname"] = "EvneDor.Analytics.Events.EventLog";
			json ["SessionId"] = SessionId;
			json ["EventKey"] = EventKey;
			json ["Timestamp"] = Timestamp;
			json ["Parameters"] = Parameters;
		}

		public override void Deserialise (Dictionary<string, object> json)
		{
			SessionId = json.GetValueOrDefault<string> ("SessionId");
			EventKey = json.GetValueOrDefault<string> ("EventKey");
			Timestamp = json.GetValueOrDefault<long> ("Timestamp");
			Parameters = json.GetValueOrDefault<Dictionary<string,object>>("Parameters").ConvertDictionary<string, object> ();
			base.Deserialise (json);
		}

		public static EventLog FromJson (string lJson)
		{
			EventLog eventLog = new EventLog ();
			// Each cached line is the output of Serialise, so parsing it gives the dictionary that
			// Deserialise expects.
			eventLog.Deserialise (Json.Deserialize (lJson) as Dictionary<string, object>);
			return eventLog;
		}
	}
	
}
