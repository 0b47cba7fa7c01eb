using System.Collections.Generic;
using EvneDor;

namespace EvneDor
{
	/// <summary>
	/// Asks the server for a session for an anonymous identifier. The server answers with a
	/// SelnoRelSession.
	/// </summary>
	public class GetSession : SelnoRelRequest
	{
		public string AnonymousIdentifier;

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.GetSession";
			json["AnonymousIdentifier"] = AnonymousIdentifier;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			AnonymousIdentifier = json.GetValueOrDefault<string>("AnonymousIdentifier");
			base.Deserialise(json);
		}
	}

	/// <summary>
	/// A session that the server opened. AnonymousIdentifier is the identifier the server settled
	/// on; null when it names none.
	/// </summary>
	public class SelnoRelSession : SelnoRelResponse
	{
		public string SessionId;
		public string SessionHandler;
		public string AnonymousIdentifier;

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.SelnoRelSession";
			json["SessionId"] = SessionId;
			json["SessionHandler"] = SessionHandler;
			json["AnonymousIdentifier"] = AnonymousIdentifier;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			SessionId = json.GetValueOrDefault<string>("SessionId");
			SessionHandler = json.GetValueOrDefault<string>("SessionHandler");
			AnonymousIdentifier = json.GetValueOrDefault<string>("AnonymousIdentifier");
			base.Deserialise(json);
		}
	}
}
